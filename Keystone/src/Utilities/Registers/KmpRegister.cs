/*
 * Stores one register's identifier, raw unit code, length, sign-and-exponent byte, value bytes and
 * byte-order flag, and derives from the unit code an enum unit and a broad value category. The raw
 * unit byte is the single backing state. Unit reads and writes it directly, RegisterUnit maps it
 * to the enum, and RegisterType is computed from RegisterUnit on each read, so changing Unit
 * changes both derived properties. The constructors chain down to the five-argument one, which
 * fills in zeros, an empty value list and big-endian order.
 */
using System;
using System.Collections.Generic;

namespace Keystone.Utilities.Registers
{
    public class KmpRegister
    {
        /// <summary>
        /// The value bytes are kept as given; nothing here checks their count against Length or
        /// reorders them by BigEndian.
        /// </summary>
        public List<byte> RegisterValue { get; set; }
        public UInt16 RegisterId { get; set; }
        public RegisterUnit RegisterUnit
        {
            get
            {
                // A code with no matching enum member is reported as NoUnit rather than cast, so
                // such a raw byte reads back as NoUnit here while Unit still returns the original
                // byte.
                if (Enum.IsDefined(typeof(RegisterUnit), _unit))
                    return (RegisterUnit) _unit;
                return RegisterUnit.NoUnit;
            }

            set
            {
                _unit = (byte) value;
            }
        }
        private byte _unit;

        /// <summary>
        /// This is the raw view of the same field behind RegisterUnit, so any byte can be stored
        /// here, including ones that RegisterUnit will report as NoUnit.
        /// </summary>
        public byte Unit { get => _unit; set => _unit = value; }
        public byte Length { get; set; }
        public byte SignExponent { get; set; }
        public bool BigEndian { get; set; }
        public RegisterType RegisterType
        {
            get
            {
                // The classification goes through RegisterUnit, not the raw byte, so undefined
                // codes arrive here as NoUnit.
                switch (RegisterUnit)
                {
                    // NoUnit is grouped with the measured quantities, so a register with an
                    // unrecognised unit code is treated as Decimal, not Unknown.
                    case RegisterUnit.NoUnit:
                    case RegisterUnit.Wh:
                    case RegisterUnit.kWh:
                    case RegisterUnit.MWh:
                    case RegisterUnit.GWh:
                    case RegisterUnit.J:
                    case RegisterUnit.kJ:
                    case RegisterUnit.MJ:
                    case RegisterUnit.GJ:
                    case RegisterUnit.Cal:
                    case RegisterUnit.kCal:
                    case RegisterUnit.MCal:
                    case RegisterUnit.GCal:
                    case RegisterUnit.varh:
                    case RegisterUnit.kvarh:
                    case RegisterUnit.Mvarh:
                    case RegisterUnit.Gvarh:
                    case RegisterUnit.VAh:
                    case RegisterUnit.kVAh:
                    case RegisterUnit.MVAh:
                    case RegisterUnit.GVAh:
                    case RegisterUnit.W:
                    case RegisterUnit.kW:
                    case RegisterUnit.MW:
                    case RegisterUnit.GW:
                    case RegisterUnit.var:
                    case RegisterUnit.kvar:
                    case RegisterUnit.Mvar:
                    case RegisterUnit.Gvar:
                    case RegisterUnit.VA:
                    case RegisterUnit.kVA:
                    case RegisterUnit.MVA:
                    case RegisterUnit.GVA:
                    case RegisterUnit.V:
                    case RegisterUnit.A:
                    case RegisterUnit.kV:
                    case RegisterUnit.kA:
                    case RegisterUnit.C:
                    case RegisterUnit.K:
                    case RegisterUnit.l:
                    case RegisterUnit.m3:
                    case RegisterUnit.lh:
                    case RegisterUnit.m3h:
                    case RegisterUnit.m3xC:
                    case RegisterUnit.ton:
                    case RegisterUnit.tonh:
                    case RegisterUnit.h:
                    case RegisterUnit.number:
                    case RegisterUnit.bar:
                    case RegisterUnit.m3x10:
                    case RegisterUnit.tonx10:
                    case RegisterUnit.GJx10:
                    case RegisterUnit.Minutes:
                    case RegisterUnit.Seconds:
                    case RegisterUnit.mSeconds:
                    case RegisterUnit.impL:
                    case RegisterUnit.Limp:
                    case RegisterUnit.Hz:
                    case RegisterUnit.Degree:
                    case RegisterUnit.Precent:
                    case RegisterUnit.USgal:
                    case RegisterUnit.USgalmin:
                    case RegisterUnit.ft3:
                    case RegisterUnit.degF:
                    case RegisterUnit.mA:
                    case RegisterUnit.m3_imp:
                    case RegisterUnit.Wh_imp:
                    case RegisterUnit.kWh_imp:
                        return RegisterType.Decimal;
                    case RegisterUnit.clock:
                    case RegisterUnit.dato1:
                    case RegisterUnit.dato2:
                    case RegisterUnit.dato3:
                    case RegisterUnit.RTC:
                    case RegisterUnit.Days:
                    case RegisterUnit.RTCQ:
                    case RegisterUnit.Datetime:
                    case RegisterUnit.KamDateTime:
                    case RegisterUnit.TimeHHMM:
                    case RegisterUnit.Time_HCW:
                        return RegisterType.DateTime;
                    case RegisterUnit.IPv4:
                    case RegisterUnit.IPv6:
                    case RegisterUnit.ASCII:
                    case RegisterUnit.Bitfield:
                        return RegisterType.String;
                    // Only enum members that are not listed in any case above reach here.
                    default:
                        return RegisterType.Unknown;
                }
            }
        }

        public KmpRegister() : this(0) { }
        public KmpRegister(UInt16 registerId) : this(registerId, 0,0,0) { }
        /// <summary>
        /// The list is created with a capacity equal to the length but holds no bytes, so
        /// RegisterValue.Count is zero until it is filled.
        /// </summary>
        public KmpRegister(UInt16 registerId, byte unit, byte lenght, byte signExponent) 
            : this(registerId, unit, lenght, signExponent, new List<byte>(lenght)){ }
        /// <summary>
        /// bigEndian defaults to true, and every shorter overload inherits that value; the list
        /// passed in is stored as the same reference, not copied.
        /// </summary>
        public KmpRegister(UInt16 registerId, byte unit, byte lenght, byte signExponent, List<byte> registerValue, bool bigEndian = true)
        {
            RegisterId = registerId;
            Unit= unit;
            Length = lenght;
            SignExponent = signExponent;
            RegisterValue = registerValue;
            BigEndian = bigEndian;
        }
    }
}
