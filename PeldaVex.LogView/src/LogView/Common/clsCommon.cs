/*
 * Finds a meter's data encryption key by serial number in an in-memory list. If the key is not
 * there, the user picks a file and enters its password; the file is decrypted, its meters are
 * added to the list and the lookup runs again. GetPassword does the search and LoadDataGARLENOR
 * wraps it with the file picker, the dialog and the decrypter. The Meters list is the only shared
 * state and grows with each successful load, so later lookups can succeed without a file. Results
 * come back as (found, key, error message).
 */
using System;
using System.Collections.Generic;
using BravoDor;

namespace LogView.Common
{
    public class clsCommon
    {
        private PeldaVex.Interfaces.IDialogService _dialogService;
        /// <summary>
        /// Meters from every decrypted file are collected here, and nothing shown ever clears the
        /// list. The search returns the first match, so an earlier entry wins over a later one with
        /// the same serial.
        /// </summary>
        List<GarlenorMeter> Meters = new List<GarlenorMeter>();
        public clsCommon(PeldaVex.Interfaces.IDialogService dialogService)
        {
            _dialogService = dialogService;
        }

        private bool GetPassword(uint serialNo, out string password, out string errorMessage)
        {
            foreach (GarlenorMeter meter in Meters)
            {
                // The serial is compared as a decimal string, so 1234u matches "1234" but not
                // "01234".
                if (meter.SerialNumber == serialNo.ToString())
                {
                    password = meter.EncryptionKeys.DataEncryptionKey;
                    errorMessage = "";
                    return true;
                }
            }
            password = "";
            errorMessage = Metertool.Localization.Resources.SerialNumber + " = " + serialNo.ToString() + " " + Metertool.Localization.Resources.NotFound;
            return false;
        }
        public async System.Threading.Tasks.Task<(bool, string, string)> LoadDataGARLENOR(uint serialNo)
        {
            string strPassword = string.Empty;
            string strErrMsg = string.Empty;
            if (GetPassword(serialNo, out strPassword, out strErrMsg) == true)
                return (true, strPassword, strErrMsg);

            Xamarin.Essentials.PickOptions pickOptions = new Xamarin.Essentials.PickOptions
            {
                PickerTitle = "Select garlenor file"
            };

            Xamarin.Essentials.FileResult result;
            // The picker must run on the main thread. It is awaited directly when already there,
            // and otherwise marshalled through InvokeOnMainThreadAsync.
            if (Xamarin.Essentials.MainThread.IsMainThread)
            {
                result = await Xamarin.Essentials.FilePicker.PickAsync(pickOptions);
            }
            else
            {
                result = await Xamarin.Essentials.MainThread.InvokeOnMainThreadAsync(async () =>
                {
                    return await Xamarin.Essentials.FilePicker.PickAsync(pickOptions);
                });
            }

            // A null result or a blank file name counts as a cancel and returns the localized
            // Cancel text as the error.
            if (result != null && !string.IsNullOrWhiteSpace(result.FileName))
            {
                using (GarlenorFileDecrypter garlenorFileDecrypter = new GarlenorFileDecrypter())
                {
                    // The text the user enters becomes the file password and is passed unchanged
                    // to GetGarlenorFileContent.
                    string sData = await _dialogService.ShowDialog(Metertool.Localization.Resources.Encryption, 
                        Metertool.Localization.Resources.EnterThePasswordYouUsedForEncryptingTheLogfile, 
                        Metertool.Localization.Resources.OK, 
                        Metertool.Localization.Resources.Cancel);

                    GarlenorFileContent garlenorFileContent = new GarlenorFileContent();
                    bool blnResult = false;
                    if (strPassword != null)
                    {
                        blnResult = garlenorFileDecrypter.GetGarlenorFileContent(sData, result.FullPath, out garlenorFileContent, out strErrMsg);
                    }
                    if (blnResult == true)
                    {
                        Meters.AddRange(garlenorFileContent.Meters);
                        // The lookup runs again on the merged list, and it can still fail with the
                        // not-found message if the file lacks this serial.
                        return (GetPassword(serialNo, out strPassword, out strErrMsg), strPassword, strErrMsg);
                    }
                    // Any decryption failure returns the WrongPassword text, which replaces the
                    // decrypter's own error message.
                    strErrMsg = Metertool.Localization.Resources.WrongPassword;
                    return (false, strPassword, strErrMsg);
                }
            }
            else
            {
                strErrMsg = Metertool.Localization.Resources.Cancel;
                return (false, strPassword, strErrMsg);
            }               
        }

    }
}
