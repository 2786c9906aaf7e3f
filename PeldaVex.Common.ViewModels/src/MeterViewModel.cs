/*
 * Holds one meter's descriptive data (name, short name, icon, software version and CRC) as
 * bindable properties that raise change notifications through Set.
 */
namespace PeldaVex.Common.ViewModels {
    public class MeterViewModel: ContextualScreen {
        private string _name;
        private string _shortName;
        private string _icon;
        private string _softwareVersion;
        private string _crc;

        /// <summary>
        /// This shorter form leaves software version and CRC as empty strings.
        /// </summary>
        public MeterViewModel(string name, string shortName, string icon) : this(name, shortName, icon, "", "") { }

        public MeterViewModel(string name, string shortName, string icon, string softwareVersion, string crc) {
            // DisplayName is copied from name once, so later changes to Name don't update it.
            DisplayName = name;
            Name = name;
            ShortName = shortName;
            Icon = icon;
            SoftwareVersion = softwareVersion;
            CRC = crc;
        }

        public string Name
        {
            get => _name;
            set => Set(ref _name, value);
        }

        public string ShortName
        {
            get => _shortName;
            set => Set(ref _shortName, value);
        }

        public string Icon
        {
            get => _icon;
            set => Set(ref _icon, value);
        }

        public string SoftwareVersion
        {
            get => _softwareVersion;
            set => Set(ref _softwareVersion, value);
        }

        public string CRC
        {
            get => _crc;
            set => Set(ref _crc, value);
        }
    }
}
