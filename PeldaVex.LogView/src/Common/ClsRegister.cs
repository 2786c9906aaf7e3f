using Metertool.Localization;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace PeldaVex.LogView.Common
{
    /// <summary>
    /// Used for configuration of Logger 
    /// </summary>
    public class ClsRegister
    {
        /// <summary>
        /// Used for configuration of Logger 
        /// </summary>
        /// <param name="registerId">Register Id</param>
        public ClsRegister(UInt32 registerId) :
            this(registerId, EnumRegisterType.IsDecimal, null, 0, 63)
        { }

        /// <summary>
        /// Used for configuration of Logger 
        /// </summary>
        /// <param name="registerId">Register id</param>
        /// <param name="destinationAddress">Destination address. 0x3f is default</param>
        public ClsRegister(UInt32 registerId, byte destinationAddress) :
            this(registerId, EnumRegisterType.IsDecimal, null, 0, destinationAddress)
        { }

        /// <summary>
        /// Used for configuration of Logger 
        /// </summary>
        /// <param name="registerId">Register id</param>
        /// <param name="registerTypes">Register type </param>
        /// <param name="destinationAddress">Destination address. 0x3f is default</param>
        public ClsRegister(UInt32 registerId, EnumRegisterType registerTypes, byte destinationAddress) :
            this(registerId, registerTypes, null, 0, destinationAddress)
        { }


        /// <param name="registerId">Register id</param>
        /// <param name="registerTypes">Normally EnumRegisterType.IsDecimal</param>
        /// <param name="additionalRegisterIds">List of additional register Ids. Normally Null</param>
        /// <param name="additionalRegisterRule">Defines how additional register is to be interpreted</param>
        /// <param name="destinationAddress">Destination address. 0x3f is default</param>
        public ClsRegister(UInt32 registerId,
                            EnumRegisterType registerTypes,
                            List<ushort> additionalRegisterIds = null,
                            int additionalRegisterRule = 0,
                            byte destinationAddress = 0x3f)
        {
            // Name and the resource key are "r" plus the id padded to six digits: 60 gives
            // "r000060" and 100068 gives "r100068". Ids above 999999 are not cut, so 1000000 gives
            // "r1000000".
            this.RegisterId = registerId;

            // ResourceManager.GetString returns null when no entry exists for the key, so
            // Translation can be null here.
            var transl = Resources.ResourceManager.GetString("r" + registerId.ToString().PadLeft(6, '0'), CultureInfo.CurrentCulture);

            this.Translation = transl;
            this.Name = "r" + registerId.ToString().PadLeft(6, '0');

            this.RegisterType = registerTypes;

            this.AdditionalRegisterIds = additionalRegisterIds;
            this.AdditionalRegisterRule = additionalRegisterRule;
            this.DestinationAddress = destinationAddress;
        }

        /// <summary>
        /// Used for configuration of Logger 
        /// </summary>
        /// <param name="registerId">Register Id</param>
        /// <param name="translation">Register translation</param>
        public ClsRegister(UInt32 registerId, string translation) :  
            this(registerId, translation, EnumRegisterType.IsDecimal, null, 0, 63)
        { }

        /// <summary>
        /// Used for configuration of Logger 
        /// </summary>
        /// <param name="registerId">Register id</param>
        /// <param name="translation">Register translation</param>
        /// <param name="destinationAddress">Destination address. 0x3f is default</param>
        public ClsRegister(UInt32 registerId, string translation, byte destinationAddress) :
            this(registerId, translation, EnumRegisterType.IsDecimal, null, 0, destinationAddress)
        { }

        /// <summary>
        /// Used for configuration of Logger 
        /// </summary>
        /// <param name="registerId">Register id</param>
        /// <param name="translation">Register translation</param>
        /// <param name="registerTypes">Register type </param>
        /// <param name="destinationAddress">Destination address. 0x3f is default</param>
        public ClsRegister(UInt32 registerId, string translation, EnumRegisterType registerTypes, byte destinationAddress) :
            this(registerId, translation, registerTypes, null, 0, destinationAddress)
        { }

        /// <summary>
        /// Used for configuration of Logger 
        /// </summary>
        /// <param name="registerId">Register id</param>
        /// <param name="translation">Register translation</param>
        /// <param name="registerTypes">Normally EnumRegisterType.IsDecimal</param>
        /// <param name="additionalRegisterIds">List of additional register Ids. Normally Null</param>
        /// <param name="additionalRegisterRule">Defines how additional register is to be interpreted</param>
        /// <param name="destinationAddress">Destination address. 0x3f is default</param>
        public ClsRegister(UInt32 registerId,
                    string translation,
                    EnumRegisterType registerTypes,
                    List<ushort> additionalRegisterIds = null,
                    int additionalRegisterRule = 0,
                    byte destinationAddress = 0x3f)
        {
            // Overloads taking a translation use the caller's text as given and do no resource
            // lookup.
            this.RegisterId = registerId;
            this.Translation = translation;
            this.Name = "r" + registerId.ToString().PadLeft(6, '0');
            this.RegisterType = registerTypes;
            this.AdditionalRegisterIds = additionalRegisterIds;
            this.AdditionalRegisterRule = additionalRegisterRule;
            this.DestinationAddress = destinationAddress;
        }

        public UInt32 RegisterId { get; }
        public string Name { get; }
        public string Translation { get; }
        public EnumRegisterType RegisterType { get; }
        /// <summary>
        /// Null unless the caller passed a list; that is the default for every overload.
        /// </summary>
        public List<ushort> AdditionalRegisterIds { get; }
        public int AdditionalRegisterRule { get; }
        public byte DestinationAddress { get; }


        /// <summary>
        /// Members take the implicit values 0 to 6, so inserting one shifts the numbers of those
        /// after it. ClsDataSet gives date, decimal and string columns only to IsDateTime,
        /// IsDecimal and IsString/IsStringAscii; all others become decimal.
        /// </summary>
        public enum EnumRegisterType
        {
            IsDecimal,
            IsDateTime,
            IsTemperatureMC21,
            IsFlowMC21,
            IsTemperatureMC602,
            IsString,
            IsStringAscii
        }
    }
}
