/*
 * Defines three value choices: combined date and time, date only, or time only.
 */
namespace PeldaVex.LogView.Mobile.Controls
{
    public enum PickerType
    {
        /// <summary>
        /// Being first, this is the enum's default value (zero).
        /// </summary>
        DateAndTime,
        Date,
        Time
    }
}
