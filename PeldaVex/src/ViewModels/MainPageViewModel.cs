/*
 * Holds test actions for a main page. Two methods push pages through the adapter and one shows a
 * sample message box. A fourth shows an action sheet whose choice triggers vibration, a sound, or
 * both. Each sound press loads an embedded resource stream by file name into a newly created
 * player. Every method runs inside its own try block, and errors there go no further.
 */
using System;
using System.IO;
using System.Reflection;
using Caliburn.Micro;
using Plugin.SimpleAudioPlayer;
using Xamarin.Essentials;

namespace PeldaVex.ViewModels
{
    public class MainPageViewModel : Screen

    {
        private ExtendedNavigationPageAdapter m_navigationService;

        public MainPageViewModel(ExtendedNavigationPageAdapter navigationService)
        {
            DisplayName = "PeldaVex";
            m_navigationService = navigationService;
        }

        private void GotoSettings()
        {
            try
            {
                ((Caliburn.Micro.Xamarin.Forms.NavigationPageAdapter)m_navigationService).NavigateToViewModelAsync<OpticalEyePortViewModel>(null, true);
            }
            catch (Exception e)
            {

            }
        }

        private void GotoMC603()
        {
            try
            {
                ((Caliburn.Micro.Xamarin.Forms.NavigationPageAdapter)m_navigationService).NavigateToViewModelAsync<MC603SetupViewModel>(null, true);
            }
            catch (Exception e)
            {

            }
        }

        private void MessageBox()
        {
            try
            {
                m_navigationService.ShowMessage("Prøve", "Dette er en prøve", "Tilbage");
            }
            catch (Exception e)
            {

            }
        }

        private async void ActionBox()
        {
            try
            {
                // ShowActions returns the text of the chosen button, so the cases compare against
                // the same strings passed in. An answer of "OK" or "Back" matches no case and does
                // nothing.
                var action = await m_navigationService.ShowActions("Notication", "OK", "Back", new string[] { "Vibrate", "Vibrate Long", "Beep", "Error", "ErrorSound and Vibrate" });
                switch (action)
                {
                    case "Vibrate":
                        Vibration.Vibrate();
                        break;

                    case "Vibrate Long":
                        // Two seconds here; the call without an argument uses the platform's
                        // default length.
                        Vibration.Vibrate(TimeSpan.FromSeconds(2));
                        break;
                    case "Beep":
                        // Embedded resources are looked up as "PeldaVex." plus the file name. A
                        // missing resource gives null, which fails inside the try and is then
                        // swallowed.
                        Stream audioStream = GetStreamFromFile("ElectronicChime.mp3");
                        ISimpleAudioPlayer player1 = CrossSimpleAudioPlayer.CreateSimpleAudioPlayer();
                        player1.Load(audioStream);
                        player1.Play();

                        break;
                    case "Error":
                            Stream audioStream1 = GetStreamFromFile("Wrong-alert-beep-sound.mp3");
                            ISimpleAudioPlayer player2 = CrossSimpleAudioPlayer.CreateSimpleAudioPlayer();
                            player2.Load(audioStream1);
                            player2.Play();
                        break;
                    // Repeats the Error sound, and starts the two-second vibration only after Play
                    // has been called.
                    case  "ErrorSound and Vibrate":
                            Stream audioStream2 = GetStreamFromFile("Wrong-alert-beep-sound.mp3");
                            ISimpleAudioPlayer player3 = CrossSimpleAudioPlayer.CreateSimpleAudioPlayer();
                            player3.Load(audioStream2);
                            player3.Play();
                            Vibration.Vibrate(TimeSpan.FromSeconds(2));
                        break;
                }
            }
            catch (Exception e)
            {

            }
        }

        /// <summary>
        /// Only the assembly that contains App is searched, so the sound files must be embedded
        /// there. The returned stream is handed to the player and is not disposed here.
        /// </summary>
        private Stream GetStreamFromFile(string filename)
        {
            var assembly = typeof(App).GetTypeInfo().Assembly;
            var stream = assembly.GetManifestResourceStream("PeldaVex." + filename);

            return stream;
        }
    }
}
