/*
 * Collects a PIN one character at a time and lights a matching Pin indicator for each entry. When
 * the last character arrives, it hashes the PIN with the stored user id and compares the result to
 * the stored hash. A match opens the main view, and a mismatch clears every entry.
 */
using System;
using System.Collections.Generic;
using Caliburn.Micro;
using PeldaVex.Mobile.Login.Models;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace PeldaVex.ViewModels
{
    public class PinLoginViewModel : PropertyChangedBase
    {

        App _app;

        public PinLoginViewModel(App app)
        {
            _app = app;

            pinEntries = new List<char>();
            Pins = new BindableCollection<Pin>(new List<Pin>());

            // One indicator is made per PIN position, so the count-minus-one index used in
            // MakeEntry lands on an existing Pin.
            for (int i = 0; i < PinLength; i++)
            {
                Pins.Add(new Pin());
            }
        }

        public BindableCollection<Pin> Pins { get; set; }
        public int PinLength { get; } = 4;

        List<char> pinEntries;
        public void MakeEntry(char pinValue)
        {
            // Input after the PIN is full is ignored.
            if (pinEntries.Count == PinLength)
                return;
            pinEntries.Add(pinValue);

            // For example, the second entry sets Pins[1].
            Pins[pinEntries.Count - 1].IsShown = 1;

            if (pinEntries.Count == PinLength)
            {
                // The PIN is checked against the hash stored at PIN set-up, as the PIN page does; a
                // wrong one is cleared for another try.
                if (PasswordHash.ComparePasswordHashes(Preferences.Get("storedHash", ""), Convert.ToBase64String(PasswordHash.GenerateSaltedHash(Preferences.Get("userId", ""), new string(pinEntries.ToArray())))))
                    _app.ShowMainView();
                else
                    while (pinEntries.Count > 0) DeleteEntry();
            }

        }
        public void DeleteEntry()
        {
            if (pinEntries.Count > 0)
            {
                pinEntries.RemoveAt(pinEntries.Count - 1);
                // After RemoveAt, Count equals the removed entry's index: removing from three
                // entries leaves Count 2 and hides Pins[2].
                Pins[pinEntries.Count].IsShown = 0;
            }

        }

        public void GotoMymideno()
        {
            _app.ShowMyMidenoLogin();
        }
    }

    public class Pin : PropertyChangedBase
    {
        /// <summary>
        /// MakeEntry sets this to 1 and DeleteEntry sets it to 0.
        /// </summary>
        int _isShown;
        public int IsShown
        {
            get => _isShown;
            set => Set(ref _isShown, value);
        }
    }

}
