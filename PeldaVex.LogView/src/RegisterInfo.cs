/*
 * Pairs a register name with its translated label, both notifying on change, and adds the register
 * type, which does not notify.
 */
using Caliburn.Micro;
using PeldaVex.LogView.Common;

namespace PeldaVex.LogView
{
    public class RegisterInfo : PropertyChangedBase
    {
        private string _registerName;
        private string _registerTranslation;
        public string RegisterName
        {
            get => _registerName;
            set => Set(ref _registerName, value);
        }

        public string RegisterTranslation
        {
            get => _registerTranslation;
            set => Set(ref _registerTranslation, value);
        }
        public ClsRegister.EnumRegisterType RegisterType { get; set; }
    }
}
