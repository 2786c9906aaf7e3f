/*
 * Wraps one stored Activity as a row in the activity log list. The Activity is fixed at
 * construction and only readable afterwards, while the icon, serial number, meter family and date
 * are filled in separately by the list that builds the row; each of those setters goes through
 * Caliburn's Set, so bound views are notified when a value changes.
 */
#region

using Caliburn.Micro;
using PeldaVex.Interfaces;

#endregion

namespace PeldaVex.Common.ViewModels
{
    public class ActivityLogEntryViewModel : PropertyChangedBase
    {
        private Activity _activity;
        private string _icon;
        private string _serialNumber;
        private string _meterFamily;
        private System.DateTime _logDate;

        public ActivityLogEntryViewModel(Activity activity)
        {
            _activity = activity;
        }

        /// <summary>
        /// Kept so that opening, sharing or deleting a row can reach the underlying stored record
        /// rather than only its display copies.
        /// </summary>
        public Activity Activity => _activity;

        public string Icon
        {
            get => _icon;
            set => Set(ref _icon, value);
        }

        public string SerialNumber
        {
            get => _serialNumber;
            set => Set(ref _serialNumber, value);
        }

        public string MeterFamily
        {
            get => _meterFamily;
            set => Set(ref _meterFamily, value);
        }

        public System.DateTime LogDate
        {
            get => _logDate;
            set => Set(ref _logDate, value);
        }
    }
}
