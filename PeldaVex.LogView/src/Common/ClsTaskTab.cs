using Metertool.Localization;
using System;
using System.Collections.Generic;
using System.Data;

namespace PeldaVex.LogView.Common
{
    /// <summary>
    /// Settings for types of register sites used in ClsLoggerList
    /// </summary>
    public class ClsTaskTab : ITaskTab
    {
        /// <summary>
        /// Settings for types of register sites used in ClsLoggerList
        /// </summary>
        /// <param name="settingsId">Id for settings</param>
        /// <param name="description">Translation of description</param>
        /// <param name="loggerType">Type of logger</param>
        /// <param name="loggerName">Defines name of currently read logger</param>
        /// <param name="standardRegisterIds">List of selected logger registers</param>
        /// <param name="logId">Last log id read. Used by "special" loggers. LogId for "standard" loggers is 0.</param>
        /// <param name="fixedDepth">If > 0 a fixed depth is read</param>
        public ClsTaskTab(int settingsId,
                     string description,
                     EnumLoggerType loggerType,
                     EnumLoggerName loggerName,
                     bool useSerialNo,
                     byte logId,
                     ISpecialRegisters specialRegisters,
                     List<uint> standardRegisterIds,
                     ushort fixedDepth = 0,
                     bool useOnlyDate = false,
                     byte maxRecordsToRead = 16,
                     byte destinationAddress = 0x3f,
                     string headline = "",
                     bool showClearKmpButton = false,
                     string moduleName = "",
                     string dateStringFormat = "g",
                     string dateTimeStringFormat = "g")
        {
            this.SettingsId = settingsId;
            this.Description = description;
            this.LoggerType = loggerType;
            this.LoggerName = loggerName;
            this.FileExtension = ClsFileExtensionAndDescription.GetFileExtension(loggerName);
            this.FileName = this.Description;
            this.LoggerSettings = new ClsRegisterList(useSerialNo);
            this.LogId = logId;
            this.SpecialRegisters = specialRegisters;
            this.StandardRegisterIds = standardRegisterIds;
            //For "standard" loggers
            this.FixedDepth = fixedDepth;

            this.UseOnlyDate = useOnlyDate;
            this.MaxRecordsToRead = maxRecordsToRead;
            this.DestinationAddress = destinationAddress;
            this.Headline = headline;
            this.ShowClearKmpButton = showClearKmpButton;
            this.ModuleName = moduleName;
            this.DateStringFormat = dateStringFormat;
            this.DateTimeStringFormat = dateTimeStringFormat;

            this.LoggerSelectionType = LoggerSelectionType.DateAndTime;
        }

        #region ITaskPage
        /// <summary>
        /// Setting id
        /// </summary>
        public int SettingsId { get; }

        public string Description { get; } // "" for "special" loggers. Taken from resource file for "standard" loggers

        public EnumLoggerType LoggerType { get; }

        /// <summary>
        /// The name of currently read logger
        /// </summary>
        public EnumLoggerName LoggerName { get; }

        public string FileExtension { get; }
        public string FileName { get; }

        public ILoggerSettings LoggerSettings { get; }

        /// <summary>
        /// Special registers used for Special Logger
        /// </summary>
        public ISpecialRegisters SpecialRegisters { get; } // null for "standard" loggers

        /// <summary>
        ///  Log id for next register. 
        /// </summary>
        public byte LogId { get; } // "0" for "standard" loggers. "0xff" for "Event"

        /// <summary>
        /// Standard registers for "standard" loggers
        /// </summary>
        public List<uint> StandardRegisterIds { get; } // for "standard" loggers

        /// <summary>
        /// Fixed depth. 
        /// 0: no specified depth. 
        /// != 0: Specifies a specific depth. Used for logger MC602 WriteIntervalV2
        /// </summary>
        public ushort FixedDepth { get; } // for "standard" loggers 

        /// <summary>
        /// When true the time is skipped and only dates are tried to be fetched
        /// </summary>
        public bool UseOnlyDate { get; }

        /// <summary>
        /// Max records to read
        /// </summary>
        public byte MaxRecordsToRead { get; }

        /// <summary>
        /// 0x3f is default for communication
        /// </summary>
        public byte DestinationAddress { get; }

        /// <summary>
        /// Headline of tab used by user interface
        /// </summary>
        public string Headline { get; }

        // Add buttons
        /// <summary>
        /// Special buttons
        /// </summary>
        public bool ShowClearKmpButton { get; }

        /// <summary>
        /// Use to extract translations from correct module
        /// </summary>
        public string ModuleName { get; }

        public string DateStringFormat { get; set; }

        public string DateTimeStringFormat { get; }

        public LoggerSelectionType LoggerSelectionType { get; protected set; }

        protected ClsMain _loggerInteraction;
        public void InitializeCommunication(ClsMain loggerCommunication)
        {
            this._loggerInteraction = loggerCommunication;
        }
        public virtual void ReadSetOfEntries(DataSet loggerDataSet, List<RegisterSelection> availableRegisters, uint firstLogIdToRead, uint lastLogIdToRead, out uint lastFoundLogId, out bool readingFinished, bool dataFoundInPreviousRead, out bool connectionLost, out uint progress)
        {
            lastFoundLogId = 0;
            readingFinished = false;
            connectionLost = false;
            progress = 0;
        }
        public virtual bool GetLoggerDates(ushort fixedDepth, out List<(string, object)> fixedLoggerDates, out List<uint> registerIds, out string errorMessage, out string stackTraceIfError)
        {
            fixedLoggerDates = null;
            registerIds = null;
            errorMessage = null;
            stackTraceIfError = null;
            return false;
        }
        #endregion


        #region shared_to_graph
        public event Action<string, List<DateTime>, List<decimal>> NewGraphData;
        public event Action<uint> Progessed;
        #endregion

        #region DoEvents
        protected virtual void OnNewGraphData(string registerName, List<DateTime> dates, List<decimal> values)
        {
            this.NewGraphData?.Invoke(registerName, dates, values);
        }
        protected virtual void OnProgessed(uint progress)
        {
            this.Progessed?.Invoke(progress);
        }
        #endregion

        #region standard_loggers
        /// <summary>
        /// Return first and last id registers in current logger
        /// </summary>
        /// <param name="offsetLow"></param>
        /// <param name="offsetHigh"></param>
        /// <param name="firstLogIdToRead"></param>
        /// <param name="lastLogIdToRead"></param>
        public virtual void GetFirstAndLastId(uint offsetLow, uint offsetHigh, out uint firstLogIdToRead, out uint lastLogIdToRead)
        {
            firstLogIdToRead = offsetLow;
            lastLogIdToRead = offsetHigh;
        }

        /// <summary>
        /// Advances logId with one
        /// </summary>
        /// <param name="logId"></param>
        /// <returns></returns>
        public virtual uint AdvanceLogId(uint logId)
        {
            return logId + 1;
        }

        /// <summary>
        /// Calculates number off register from first and last id registers in current logger
        /// </summary>
        /// <param name="firstLogIdToRead"></param>
        /// <param name="lastLogIdToRead"></param>
        /// <returns></returns>
        public virtual uint GetNumberOffEntries(uint firstLogIdToRead, uint lastLogIdToRead)
        {
            return 0;
        }
        #endregion

        #region SerialAndCustomerNo
        #region SerialNo
        public virtual void ReadSerialNo(DataSet loggerDataSet, out bool connectionLost)
        {
            this.ReadSerialNo(this.DestinationAddress, loggerDataSet, out connectionLost);
        }

        protected void ReadSerialNo(byte destinationAddress, DataSet loggerDataSet, out bool connectionLost)
        {
            bool read = this._loggerInteraction.ReadSerialNo (destinationAddress, out var serialNo);
            connectionLost = !read;

            if (loggerDataSet.Tables["SerialNo"].Rows.Count == 0)
            {
                loggerDataSet.Tables["SerialNo"].Rows.Add(Array.Empty<object>());
                loggerDataSet.Tables["SerialNo"].Rows[0]["SerialNo"] = serialNo;
            }
            else
            {
                loggerDataSet.Tables["SerialNo"].Rows[0]["SerialNo"] = serialNo;
            }
        }
        #endregion

        #region CustomerNo
        public virtual void ReadCustomerNo(DataSet loggerDataSet, out bool connectionLost)
        {
            this.ReadCustomerNo(this.DestinationAddress, loggerDataSet, out connectionLost);
        }

        protected void ReadCustomerNo(byte destinationAddress, DataSet loggerDataSet, out bool connectionLost )
        {
            bool read = _loggerInteraction.ReadCustomerNo(destinationAddress, out var customerNo);
            connectionLost = !read;

            if (loggerDataSet.Tables["CustomerNo"].Rows.Count == 0)
            {
                loggerDataSet.Tables["CustomerNo"].Rows.Add(Array.Empty<object>());
                loggerDataSet.Tables["CustomerNo"].Rows[0]["CustomerNo"] = customerNo;
            }
            else
            {
                loggerDataSet.Tables["CustomerNo"].Rows[0]["CustomerNo"] = customerNo;
            }
        }

        #endregion
        #endregion

    }
}
