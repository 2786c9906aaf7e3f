/*
 * One meter register row for binding: name, formatted value, unit and a Status colour name, each
 * with change notification. AddRegister keeps the KmpRegister and formats its value by register
 * type through KmpRegisterConversion. Any change to Value sets IsDirty, which callers reset after
 * loading from the meter; IsDirty itself raises no notification.
 */
using Caliburn.Micro;
using Keystone.Meters;
using Keystone.Protocol.Dll;
using Keystone.Utilities.Registers;

namespace PeldaVex.ViewModels
{
    public class RegisterViewModel : Caliburn.Micro.PropertyChangedBase
    {
        KmpRegister m_kmpRegister;

        string _name;
        string _value;
        string _unit;
        string _status;

        public string Context { get; set; }

        public RegisterViewModel(string name, string value)
        {
            Name = name;
            // A null value equals the default field, so the setter does not mark the row dirty
            // here.
            Value = value;
            // Status holds a colour name; DimGray marks a row not read yet.
            Status = "DimGray";
            Context = "Slider";
            IsDirty = false;
        }

        /// <summary>
        /// Unknown types show "N/A", DateTime uses the register's own format string, and an
        /// unlisted type leaves Value as it was; Unit is set in every case.
        /// </summary>
        public void AddRegister(KmpRegister kmpRegister)
        {
            m_kmpRegister = kmpRegister;

            switch (kmpRegister.RegisterType)
            {
                case RegisterType.Unknown:
                    Value = "N/A";
                    break;
                case RegisterType.Decimal:
                    Value = $"{KmpRegisterConversion.ConvertToDecimal(kmpRegister)}";
                    break;
                case RegisterType.String:
                    Value = KmpRegisterConversion.ConvertToString(kmpRegister);
                    break;
                case RegisterType.DateTime:
                    Value = $"{KmpRegisterConversion.ConvertToDateTime(kmpRegister).ToString(KmpRegisterConversion.GetRegisterFormat(kmpRegister))}";
                    break;
                default:

                    break;
            }

            Unit = kmpRegister.RegisterUnit.ToString();
        }

        /// <summary>
        /// True for null, empty or whitespace-only values.
        /// </summary>
        public bool IsEmpty { get => (string.IsNullOrWhiteSpace((string)Value)); }

        bool _isDirty;
        public bool IsDirty
        {
            get => _isDirty;
            set => _isDirty = value;
        }

        public string Name
        {
            get { return _name; }
            set
            {
                if (value != _name)
                {
                    _name = value;
                    NotifyOfPropertyChange(() => Name);
                }
            }
        }

        public string Value
        {
            get { return _value; }
            set
            {
                if (value != _value)
                {
                    _value = value;
                    // Marks the row dirty on any change, whether from the user or from code.
                    IsDirty = true;
                    NotifyOfPropertyChange(() => Value);
                }
            }
        }

        public string Unit
        {
            get { return _unit; }
            set
            {
                if (value != _unit)
                {
                    _unit = value;
                    NotifyOfPropertyChange(() => Unit);
                }
            }
        }

        public string Status
        {
            get => _status;
            set
            {
                if (value != _status)
                {
                    _status = value;
                    NotifyOfPropertyChange(() => Status);
                }
            }
        }

    }
}
