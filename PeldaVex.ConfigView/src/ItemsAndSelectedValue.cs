/*
 * Holds one register item's choices as description strings, plus the chosen description and the
 * one last read, and raises change notifications for them through Set.
 */
using Caliburn.Micro;
using Metertool.Localization;
using PeldaVex.ConfigView;

namespace PeldaVex.ConfigView
{
    public class ItemsAndSelectedValue : PropertyChangedBase
    {
        private IItems _registerItem;
        private string _selectedItem;
        private string _firstValue;
        private string _name;
        private bool _isEnabled = true;

        public BindableCollection<string> RegisterItems { get; set; }
            = new BindableCollection<string>();

        public ItemsAndSelectedValue(IItems registerItem)
        {
            _registerItem = registerItem;
        }

        public string SelectedItem { get => _selectedItem; set => Set(ref _selectedItem, value); }
        public string FirstValue { get => _firstValue; set => Set(ref _firstValue, value); }
        /// <summary>
        /// Plain string comparison: true once the choice differs from the read description. Two
        /// nulls, as after Clear, count as unchanged.
        /// </summary>
        public bool HasChanged => FirstValue != SelectedItem;
        public string Name { get => _name; set => Set(ref _name, value); }
        public bool IsEnabled { get => _isEnabled; set => Set(ref _isEnabled, value); }
        public string Id => _registerItem.Id.ToString();
    }
}
