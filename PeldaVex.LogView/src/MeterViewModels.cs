/*
 * Two Caliburn.Micro screen view models hold the text a view shows for a meter type and for a
 * single meter. Every property setter goes through the inherited Set helper so that bound views
 * can be told of changes. MeterTypeViewModel starts with both strings null until they are
 * assigned, while MeterViewModel receives all five values through its constructor.
 */
using Caliburn.Micro;

namespace PeldaVex.LogView
{
    class MeterTypeViewModel : ContextualScreen
    {
        private string _meterImage;
        private string _meterType;
        public MeterTypeViewModel() { }

        public string MeterImage 
        { 
            get { return _meterImage; } 
            set { Set(ref _meterImage, value); }
        }
        public string MeterType 
        { 
            get { return _meterType; } 
            set { Set(ref _meterType, value); }
        }
    }

    public class MeterViewModel : ContextualScreen
    {
        private string _name;
        private string _shortName;
        private string _icon;
        private string _softwareVersion;
        private string _crc;

        public MeterViewModel(string name, string shortName, string icon, string softwareVersion, string crc)
        {
            // DisplayName is copied from name only here, so a later change to Name does not update
            // it.
            DisplayName = name;
            Name = name;
            ShortName = shortName;
            Icon = icon;
            SoftwareVersion = softwareVersion;
            CRC = crc;
        }
        public string Name 
        { 
            get { return _name; } 
            set { Set(ref _name, value); }
        }
        public string ShortName
        {
            get => _shortName;
            set { Set(ref _shortName, value); }
        }
        public string Icon 
        { 
            get { return _icon; } 
            set { Set(ref _icon, value); }
        }
        public string SoftwareVersion 
        { 
            get { return _softwareVersion; }
            set { Set(ref _softwareVersion, value); }
        }
        public string CRC 
        { 
            get { return _crc; }
            set { Set(ref _crc, value); }
        }
    }
}
