/*
 * A register with a checkbox state; only Selected raises change notifications.
 */
using Caliburn.Micro;
using PeldaVex.LogView.Common;

namespace PeldaVex.LogView
{
    public class RegisterSelection : PropertyChangedBase
    {
        private bool _selected;
        public bool Selected
        {
            get { return _selected; }
            set { Set(ref _selected, value); }
        }
        public ClsRegister Register { get; set; }
    }
}
