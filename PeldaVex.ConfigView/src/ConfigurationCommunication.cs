using System;
using System.Collections.Generic;
using System.Linq;

using Keystone.Utilities.Registers;
using Metertool.Localization;

namespace PeldaVex.ConfigView
{
  /// <summary>
  /// Abstracts out much of the specific commands to work with Metertool MMU
  /// </summary>
  public class ConfigurationCommunication : PeldaVex.Common.MeterCommunication
  {
    private Keystone.Ports.INativeSerial _nativeSerial = new Keystone.Ports.NullNativeSerial();
    private PeldaVex.Common.ComportPicker _comportPicker;
    /// <summary>
    /// Password sent with every write. It stays 0 until UpdatePassword succeeds, so writes made
    /// before that use 0.
    /// </summary>
    private ushort _pw;

    public ConfigurationCommunication(PeldaVex.Common.ComportPicker comportPicker) 
        : base(comportPicker)
    {
      _comportPicker = comportPicker;
    }

    /// <summary>
    /// Tries to activate the setup loop for Metertool MMU and return the remaining time left and number of records left to erase
    /// </summary>
    /// <param name="minimumRemainingSeconds">Minimum seconds the setup loop has to be active for function to return true</param>
    /// <param name="remainingRecords">Number of logger data records left to erase</param>
    /// <param name="errorMessage">Contains error message if function returns false</param>
    /// <param name="stackTraceIfError">Contains stack trace if errors occured while performing function</param>
    /// <returns>True if setup mode could be activated, false if not. If something went wrong function also return false</returns>
    public bool EnterSetupMode(int minimumRemainingSeconds, out ushort remainingRecords, out String errorMessage, out String stackTraceIfError)
    {
      // Uses basic address 63 and extended KMP.
      return EnterSetupMode(63, true, minimumRemainingSeconds, out remainingRecords, out errorMessage, out stackTraceIfError);
    }

    /// <summary>
    /// Overload with adresses
    /// Tries to activate the setup loop for Metertool MMU and return the remaining time left and number of records left to erase
    /// </summary>
    /// <param name="minimumRemainingSeconds">Minimum seconds the setup loop has to be active for function to return true</param>
    /// <param name="basicAddress">Address for KMP communication</param>
    /// <param name="useExtendedKmp">Use extended kmp</param>
    /// <param name="remainingRecords">Number of logger data records left to erase</param>
    /// <param name="errorMessage">Contains error message if function returns false</param>
    /// <param name="stackTraceIfError">Contains stack trace if errors occured while performing function</param>
    /// <returns>True if setup mode could be activated, false if not. If something went wrong function also return false</returns>
    public bool EnterSetupMode(byte basicAddress, bool useExtendedKmp, int minimumRemainingSeconds, out ushort remainingRecords, out String errorMessage, out String stackTraceIfError)
    {
      // Set first so the out value is defined even when the setup loop is not possible and the
      // method returns early.
      remainingRecords = 0;
      if (IsSetupLoopPossible(basicAddress, useExtendedKmp, out errorMessage, out stackTraceIfError))
      {
        // Setup mode is always requested again, even when it is already active with enough time,
        // which restarts it.
        bool setupMode;
        uint remainingTime;
        bool setupModePossible;
        //Read setup loop state
        bool ok = GetSetupModeState(basicAddress, out setupMode, out remainingTime, out remainingRecords, out setupModePossible, out errorMessage, out stackTraceIfError);
        //Check of setup mode is active, it is not possible to enter setup mode if setup mode is already active
        if (ok && setupMode)
        {
          //Check of remaining time is below minimum required time
          if (remainingTime < minimumRemainingSeconds)
          {
            //If remaining time is insufficient then exit setup mode
            ok = SetSetupMode(basicAddress, false, out errorMessage, out stackTraceIfError);
            // Clearing the flag records that the loop was left; the state is read again below
            // before the result is decided.
            setupMode = false;
          }
        }

        //If setup mode is not active then (re)start setup mode
        if (ok) { ok = SetSetupMode(basicAddress, true, out errorMessage, out stackTraceIfError); }

        //Retry reading setup loop state
        if (ok) { ok = GetSetupModeState(basicAddress, out setupMode, out remainingTime, out remainingRecords, out setupModePossible, out errorMessage, out stackTraceIfError); }

        //If something is wrong or setup mode is not active or remaining time is below the minimum then return false
        if (!ok || !setupMode || remainingTime < minimumRemainingSeconds) { return false; }

        //Return true true because we managed to enter setup mode
        return true;
      }
      // Reached only when IsSetupLoopPossible fails; errorMessage then holds its message.
      return false;
    }

    /// <summary>
    /// Calls overload IsSetupLoopPossible passing along default values
    /// </summary>
    /// <param name="errorMessage">Contains error message if function returns false</param>
    /// <param name="stackTraceIfError">Contains stack trace if errors occured while performing function</param>
    /// <returns>True if it is possible to get to send commands to setup loop, false if permission to enter setup loop is out or another error occured</returns>
    public bool IsSetupLoopPossible(out String errorMessage, out String stackTraceIfError)
    {
      // Uses basic address 63 and extended KMP.
      return IsSetupLoopPossible(63, true, out errorMessage, out stackTraceIfError);
    }

    /// <summary>
    /// Check if we are allowed to enter the setup loop
    /// </summary>
    /// <param name="basicAddress">Address for KMP communication</param>
    /// <param name="useExtendedKmp">Use extended kmp</param>
    /// <param name="errorMessage">Contains error message if function returns false</param>
    /// <param name="stackTraceIfError">Contains stack trace if errors occured while performing function</param>
    /// <returns>True if it is possible to get to send commands to setup loop, false if permission to enter setup loop is out or another error occured</returns>
    public bool IsSetupLoopPossible(byte basicAddress, bool useExtendedKmp, out String errorMessage, out String stackTraceIfError)
    {
      // The extended address is set only for extended KMP. The basic address is always set at the
      // end, after the register write.
      if (useExtendedKmp) LoggerReader.SetExtendedAddress(0, 0x200, Keystone.Protocol.Dll.ExtendedRevision.Three);
      KmpRegister kmpRegisterET;
      // Register 1032 is read and its current value written straight back with the password, which
      // tests that writes are accepted without changing the state.
      bool success = LoggerReader.GetRegister(1032, out kmpRegisterET, out errorMessage, out stackTraceIfError);
      // The conversion runs even when the read failed; its result is only used if the read
      // succeeded.
      decimal register1032Value = KmpRegisterConversion.ConvertToDecimal(kmpRegisterET);
      if (success) success = LoggerReader.UpdateRegister(_pw, 1032, register1032Value, out errorMessage, out stackTraceIfError);
      LoggerReader.SetBasicAddress(basicAddress);
      return success;
    }

    /// <summary>
    /// Asks PeldaVex to get the remaining time left in setup loop and the number of logger data records left to erase
    /// </summary>
    /// <param name="setupMode">Setup loop active (true) or not (false)</param>
    /// <param name="remainingTime">Number of seconds remaining till the setup loop ends</param>
    /// <param name="remainingRecords">Number of logger data records left to erase</param>
    /// <param name="setupModePossible">Flag indicating when it is possible to enter setup loop. If not possible errorMessage is set</param>
    /// <param name="errorMessage">Contains error message if function returns false</param>
    /// <param name="stackTraceIfError">Contains stack trace if errors occured while performing function</param>
    /// <returns>True if command was performed, either by Meter or a default response, False if something went wrong</returns>
    public bool GetSetupModeState(byte basicAddress, out bool setupMode, out uint remainingTime, out ushort remainingRecords, out bool setupModePossible, out String errorMessage, out String stackTraceIfError)
    {
      bool success = true;
      errorMessage = "";
      stackTraceIfError = "";
      setupMode = false;
      remainingTime = 0;
      remainingRecords = 0;
      setupModePossible = false;
      try
      {
        // The single-register reads below report no error flag, so a failure is only seen if it
        // throws and lands in the catch.
        SetBasicAddress(basicAddress);
        KmpRegister currentRegister;
        LoggerReader.GetRegister(1032, out currentRegister);
        // The cast to byte keeps only values 0 to 255, so a register value above that wraps before
        // the state check.
        byte register1032Value = (byte)KmpRegisterConversion.ConvertToDecimal(currentRegister);
        //Setup mode = 4, 2 or 3
        setupMode = register1032Value == 4 || register1032Value == 2 || register1032Value == 3;
        //If setup mode this means setup mode is possible
        if (setupMode)
        {
          setupModePossible = true;
          // Register 282 gives the remaining seconds in the loop, and register 291 the logger
          // records left to erase.
          LoggerReader.GetRegister(282, out currentRegister);
          remainingTime = (uint)KmpRegisterConversion.ConvertToDecimal(currentRegister);

          LoggerReader.GetRegister(291, out currentRegister);
          remainingRecords = (ushort)KmpRegisterConversion.ConvertToDecimal(currentRegister);
        }
        else
        {
          // When the loop is not active, register 288 and register 290 must both read 1, and
          // register 291 must be above zero, before the loop can be entered.
          LoggerReader.GetRegister(288, out currentRegister);
          byte register288Value = (byte)KmpRegisterConversion.ConvertToDecimal(currentRegister);
          LoggerReader.GetRegister(290, out currentRegister);
          byte register290Value = (byte)KmpRegisterConversion.ConvertToDecimal(currentRegister);
          LoggerReader.GetRegister(291, out currentRegister);
          remainingRecords = (ushort)KmpRegisterConversion.ConvertToDecimal(currentRegister);
          // Each check writes the same message, so any failing condition leaves it set. The flag
          // below is what callers should test.
          if (register288Value != 1)
          {
            errorMessage = Resources.ItIsNotPossibleToEnterTheSetupLoop;
          }
          if (register290Value != 1)
          {
            errorMessage = Resources.ItIsNotPossibleToEnterTheSetupLoop;
          }
          if (remainingRecords == 0)
          {
            errorMessage = Resources.ItIsNotPossibleToEnterTheSetupLoop;
          }
          setupModePossible = register288Value == 1 && register290Value == 1 && remainingRecords > 0;
        }
      }
      catch (Exception e)
      {
        // A message already set by the state checks is kept over the exception message.
        if (errorMessage == "") errorMessage = e.Message;
        stackTraceIfError = e.StackTrace;
        success = false;
      }
      // True means the reads did not throw; whether the loop is possible is reported through
      // setupModePossible.
      return success;
    }

    /// <summary>
    /// Asks PeldaVex to enter or leave setup mode
    /// After setup mode has been entered it is possible to send various commands to the PeldaVex.
    /// </summary>
    /// <param name="enableSetupMode">True enters setup mode, false leaves it</param>
    /// <param name="errorMessage">Contains error message if function returns false</param>
    /// <param name="stackTraceIfError">Contains stack trace if errors occured while performing function</param>
    /// <returns>True if command was performed, either by Meter or a default response, False if something went wrong</returns>
    public bool SetSetupMode(byte basicAddress, bool enableSetupMode, out String errorMessage, out String stackTraceIfError)
    {
      SetBasicAddress(basicAddress);
      // 1 leaves the loop and 4 enters it; GetSetupModeState treats 4 as active.
      if (!enableSetupMode)
      {
        return LoggerReader.UpdateRegister(_pw, 1032, 1, out errorMessage, out stackTraceIfError);
      }
      return LoggerReader.UpdateRegister(_pw, 1032, 4, out errorMessage, out stackTraceIfError);
    }

    /// <summary>
    /// Reads real time clock from meter
    /// </summary>
    /// <param name="date">Date on meter</param>
    /// <param name="errorMessage">Contains error message if function returns false</param>
    /// <param name="stackTraceIfError">Contains stack trace if errors occured while performing function</param>
    /// <returns>True if date was read, false if something went wrong</returns>
    public bool GetClock(byte basicAddress, DateAndTimeTab.GetClockType getClockType, out DateTime date, out String errorMessage, out String stackTraceIfError)
    {
      if (getClockType == DateAndTimeTab.GetClockType.Reg1002And1003)
      {
        return GetClock1002(basicAddress, out date, out errorMessage, out stackTraceIfError);
      }
      else
      {
        return GetClock348(basicAddress, out date, out errorMessage, out stackTraceIfError);
      }
    }

    private bool GetClock1002(byte basicAddress, out DateTime date, out String errorMessage, out String stackTraceIfError)
    {
      // Both values are packed as decimal digits, date YYMMDD and time HHMMSS. Example: 240315
      // becomes 2024-03-15, and 142530 becomes 14:25:30.
      date = new DateTime();
      List<ushort> registerIds = new List<ushort>
          {
              1003,
              1002
          };
      SetBasicAddress(basicAddress);
      List<KmpRegister> responseRegisterInfos;
      if (LoggerReader.GetRegister(registerIds, out responseRegisterInfos, out errorMessage, out stackTraceIfError) && responseRegisterInfos.Count == 2)
      {
        // The first returned value is taken as the date and the second as the time. This relies on
        // the response keeping the request order, 1003 then 1002.
        decimal clockReg = KmpRegisterConversion.ConvertToDecimal(responseRegisterInfos[0]);
        decimal calenderReg = KmpRegisterConversion.ConvertToDecimal(responseRegisterInfos[1]);
        // A date register of 0 is treated as no clock: the method returns false and leaves
        // errorMessage as the read set it.
        if (clockReg != 0)
        {
          int year = 2000 + Convert.ToInt32(clockReg) / 10000;
          int month = Convert.ToInt32(clockReg) % 10000 / 100;
          int day = Convert.ToInt32(clockReg) % 100;
          int hour = Convert.ToInt32(calenderReg) / 10000;
          int minute = Convert.ToInt32(calenderReg) % 10000 / 100;
          int second = Convert.ToInt32(calenderReg) % 100;
          try
          {
            // Digits that do not form a valid date, such as month 13, throw here, and the raw
            // fields go into the message.
            date = new DateTime(year, month, day, hour, minute, second);
            return true;
          }
          catch
          {
            errorMessage = $"{Resources.Error}\r\nDateTime = {year}:{month}:{day}:{hour}:{minute}:{second}";
            return false;
          }
        }
      }
      return false;
    }

    private bool GetClock348(byte basicAddress, out DateTime date, out String errorMessage, out String stackTraceIfError)
    {
      date = new DateTime();
      List<ushort> registerIds = new List<ushort>
          {
              348
          };
      SetBasicAddress(basicAddress);
      List<KmpRegister> responseRegisterInfos;
      if (LoggerReader.GetRegister(registerIds, out responseRegisterInfos, out errorMessage, out stackTraceIfError) && responseRegisterInfos.Count == 1)
      {
        // This reads one 64-bit register holding a packed value. BitConverter gives its bytes
        // least significant first on little-endian hosts.
        ulong dateTime = Convert.ToUInt64(KmpRegisterConversion.ConvertToDecimal(responseRegisterInfos[0]));
        if (dateTime != 0)
        {
          try
          {
            byte[] dateTimeBytes = BitConverter.GetBytes(dateTime);
            // Byte 0 is seconds, then minutes, hours, day, month and year after 2000 in bytes 1 to
            // 5.
            int year = 2000 + dateTimeBytes[5];
            int month = dateTimeBytes[4];
            int day = dateTimeBytes[3];
            int hour = dateTimeBytes[2];
            int minute = dateTimeBytes[1];
            int second = dateTimeBytes[0];
            date = new DateTime(year, month, day, hour, minute, second);
            // Byte 6 is added as extra minutes, from 0 to 255, after the base time is built.
            date = date.AddMinutes(dateTimeBytes[6]);
            return true;
          }
          catch
          {
            errorMessage = $"{Resources.Error}\r\nDateTime (ulong) = {dateTime}";
            return false;
          }
        }
      }
      return false;
    }

    public bool SetClock(byte basicAddress, DateTime date, DateAndTimeTab.SetClockType setClockType, out String errorMessage, out String stackTraceIfError)
    {
      if (setClockType == DateAndTimeTab.SetClockType.Reg1002And1003)
      {
        return PutClockWithPassword(basicAddress, date, out errorMessage, out stackTraceIfError);
      }
      else
      {
        return SetClockWithCommand09(basicAddress, date, out errorMessage, out stackTraceIfError);
      }
    }

  private bool PutClockWithPassword(byte basicAddress, DateTime date, out String errorMessage, out String stackTraceIfError)
    {
      errorMessage = "";
      stackTraceIfError = "";
      try
      {
        SetBasicAddress(basicAddress);
        // Substring(2, 2) on the year needs a four-digit year; 2024 gives "24". A year below 1000
        // throws and the method returns false.
        string calendar = date.Year.ToString().Substring(2, 2) + date.Month.ToString().PadLeft(2, '0') + date.Day.ToString().PadLeft(2, '0');
        string clock = date.Hour.ToString().PadLeft(2, '0') + date.Minute.ToString().PadLeft(2, '0') + date.Second.ToString().PadLeft(2, '0');
        // A write the meter rejects or leaves unanswered throws, so the method returns false.
        // Time goes to 1002 and date to 1003, matching GetClock1002.
        LoggerReader.UpdateRegister(_pw, 1002, Convert.ToDecimal(clock));
        LoggerReader.UpdateRegister(_pw, 1003, Convert.ToDecimal(calendar));
      }
      catch (Exception e)
      {
        if (string.IsNullOrEmpty(errorMessage)) errorMessage = e.Message;
        stackTraceIfError = e.StackTrace;
        return false;
      }
      return true;
    }

    private bool SetClockWithCommand09(byte basicAddress, DateTime date, out String errorMessage, out String stackTraceIfError)
    {
      errorMessage = "";
      stackTraceIfError = "";
      try
      {
        SetBasicAddress(basicAddress);
        // Same packed YYMMDD and HHMMSS forms as register writes, sent as numbers. Example:
        // 2024-03-15 14:25:30 gives 240315 and 142530.
        uint calendar = Convert.ToUInt32(date.Year.ToString().Substring(2, 2) + date.Month.ToString().PadLeft(2, '0') + date.Day.ToString().PadLeft(2, '0'));
        uint clock = Convert.ToUInt32(date.Hour.ToString().PadLeft(2, '0') + date.Minute.ToString().PadLeft(2, '0') + date.Second.ToString().PadLeft(2, '0'));
        // Errors from the clock command come back through the out parameters.
        if (!LoggerReader.SetClock(calendar, clock, out errorMessage, out stackTraceIfError))
          return false;
      }
      catch (Exception e)
      {
        if (string.IsNullOrEmpty(errorMessage)) errorMessage = e.Message;
        stackTraceIfError = e.StackTrace;
        return false;
      }
      return true;
    }

    /// <summary>
    /// The write password is a checksum of the meter serial number. It must run before the writes
    /// in this class, which all send _pw.
    /// </summary>
    public bool UpdatePassword(byte basicAddress, out string errorMessage, out string stackTraceIfError)
    {
      errorMessage = stackTraceIfError = "";
      uint serialNumber;
      bool ok = ReadSerialNo(basicAddress, out serialNumber);

      // Set after the serial read, so later calls use this address whether or not the read worked.
      SetBasicAddress(basicAddress);
      if (ok)
      {
        Keystone.Protocol.Dll.CyclicRedundancyCheck crc = new Keystone.Protocol.Dll.CyclicRedundancyCheck();
        _pw = crc.CalculateChecksum(serialNumber);
      }
      return ok;
    }

    /// <summary>
    /// Get customerNo read in register 112 and 1010 concatenated together
    /// </summary>
    /// <param name="customerNo">Customer Number</param>
    /// <param name="errorMessage">Contains error message if function returns false</param>
    /// <param name="stackTraceIfError">Contains stack trace if errors occured while performing function</param>
    /// <returns>True if operation was a success, otherwise false</returns>
    public bool GetCustomerNo(byte basicAddress, out ulong customerNo, out string errorMessage, out string stackTraceIfError)
    {
      // Holds up to 8 decimal digits in register 1010 and the higher digits in register 112.
      errorMessage = ""; stackTraceIfError = "";
      customerNo = 0;
      try
      {
        SetBasicAddress(basicAddress);
        KmpRegister currentRegister;
        LoggerReader.GetRegister(112, out currentRegister);
        // Each value is cast through uint, so a fraction is dropped and a negative value throws
        // into the catch.
        ulong reg112 = (uint)KmpRegisterConversion.ConvertToDecimal(currentRegister);
        LoggerReader.GetRegister(1010, out currentRegister);
        ulong reg1010 = (uint)KmpRegisterConversion.ConvertToDecimal(currentRegister);
        // Example: register 112 = 12 and register 1010 = 34567890 give 1234567890.
        customerNo = reg112 * 100000000 + reg1010;
        return true;
      }
      catch (Exception e)
      {
        errorMessage = e.Message; stackTraceIfError = e.StackTrace;
        return false;
      }
    }

    /// <summary>
    /// Sets customerNo to register 112 and 1010
    /// </summary>
    /// <param name="customerNo">Customer Number to have written to register 112 and 1010</param>
    /// <param name="errorMessage">Contains error message if function returns false</param>
    /// <param name="stackTraceIfError">Contains stack trace if errors occured while performing function</param>
    /// <returns>True if operation was a success, otherwise false</returns>
    public bool SetCustomerNo(byte basicAddress, ulong customerNo, out string errorMessage, out string stackTraceIfError)
    {
      // Inverse of GetCustomerNo. Example: 1234567890 splits into 12 and 34567890. The upper part
      // is cast to uint, so numbers of 4.3e17 and above wrap.
      uint reg112 = (uint)(customerNo / 100000000);
      uint reg1010 = (uint)(customerNo % 100000000);
      return UpdateRegisters(basicAddress, new List<ushort> { 112, 1010 }, new List<decimal> { reg112, reg1010 }, out errorMessage, out stackTraceIfError);
    }

    /// <summary>
    /// Read registers from meter and return the values in double format accompanied with unit information
    /// </summary>
    /// <param name="basicAddress">KMM address</param>
    /// <param name="registerIds">List of register IDs plan for reading</param>
    /// <param name="values">List of values read</param>
    /// <param name="units">List of units read</param>
    /// <param name="errorMessage">Contains error message if function returns false</param>
    /// <param name="stackTraceIfError">Contains stack trace if errors occured while performing function</param>
    /// <returns>True if operation was a success, otherwise false</returns>
    public bool GetRegisters(byte basicAddress, List<ushort> registerIds, out List<decimal> values, out List<byte> units, out string errorMessage, out string stackTraceIfError)
    {
      values = new List<decimal>();
      units = new List<byte>();
      SetBasicAddress(basicAddress);
      bool success;

      List<Keystone.Utilities.Registers.KmpRegister> responseRegisterInfos;
      // On success values and units match the response, one entry per register in response order.
      // On failure both lists stay empty.
      success = LoggerReader.GetRegister(registerIds, out responseRegisterInfos, out errorMessage, out stackTraceIfError);
      if (success)
      {
        foreach (Keystone.Utilities.Registers.KmpRegister kmpRegister in responseRegisterInfos)
        {
          values.Add(KmpRegisterConversion.ConvertToDecimal(kmpRegister));
          units.Add(kmpRegister.Unit);
        }
      }

      return success;
    }

    /// <summary>
    /// Update registers in meter.
    /// The list of registers to be updated must either be structures or must be registers available in setup mode
    /// NOTE!
    /// This function MUST be used instead of UpdateStructs of UpdateRegister() when writing structs.
    /// UpdateRegisters() do NOT write all registers at once, instead it write each and every struct individually
    /// UpdateStructs() DOES write all registers at once, but I do not recommend using it becasue it doesn't return individual error messages per struct.
    /// UpdateRegister() DOES write all registers in a struct at once, but it is recommended to only use the function for individual registers or for writing all registers in in a structure at once 
    /// (see UpdateRegisters() for writing multiple registers in an individual structs.)
    /// </summary>
    /// <param name="basicAddress">KMM address</param>
    /// <param name="registerIds">List of register IDs plan for writing</param>
    /// <param name="values">List of values to be written</param>
    /// <param name="errorMessage">Contains error message if function returns false</param>
    /// <param name="stackTraceIfError">Contains stack trace if errors occured while performing function</param>
    /// <returns>True if operation was a success, otherwise false</returns>
    public bool UpdateRegisters(byte basicAddress, List<ushort> registerIds, List<decimal> values, out string errorMessage, out string stackTraceIfError)
    {
      errorMessage = stackTraceIfError = ""; SetBasicAddress(basicAddress);
      bool success = true;
      // Lists of different length return false with an empty error message and nothing written.
      if (registerIds.Count != values.Count)
      {
        return false;
      }
      // Writes one register at a time and stops after the first failure. Registers written before
      // it stay written, and the out strings hold that failure.
      for (int i = 0; i < registerIds.Count; i++)
      {
        if (success)
        {
          success = LoggerReader.UpdateRegister(_pw, registerIds[i], values[i], out errorMessage, out stackTraceIfError);
        }
      }
      return success;
    }

    /// <summary>
    /// Write values to eeprom, function only returns true if operation was successful
    /// </summary>
    /// <param name="basicAddress">KMP address</param>
    /// <param name="startAddress">eeprom start address</param>
    /// <param name="eepromEntries">List of Bytes to be written to eeprom</param>
    /// <param name="errorMessage">Eventual error message explaining why operation wasn't successful</param>
    /// <param name="stackTraceIfError">Eventual error stack trace explaining what went wrong during operation</param>
    /// <returns>True if write eeprom operation was successful, False if operation wasn't sucessful</returns>
    public bool WriteEeprom(byte basicAddress, ushort startAddress, List<byte> eepromEntries, out String errorMessage, out String stackTraceIfError)
    {
      SetBasicAddress(basicAddress);
      // Uses the current password, so UpdatePassword must have run for the write to carry a real
      // password.
      return LoggerReader.WriteEeprom(_pw, startAddress, eepromEntries, out errorMessage, out stackTraceIfError);
    }

    /// <summary>
    /// Reset
    /// PeldaVex will directly jumping to reset vector address so that PeldaVex will resume normal opearation as quickly as possible without unnecessary power up sequencing.
    /// </summary>
    /// <param name="basicAddress">KMP address</param>
    /// <param name="errorMessage">Eventual error message explaining why operation wasn't successful</param>
    /// <param name="stackTraceIfError">Eventual error stack trace explaining what went wrong during operation</param>
    /// <returns>True if reset operation was successful, False if operation wasn't sucessful</returns>
    public bool Reset(byte basicAddress, out String errorMessage, out String stackTraceIfError)
    {
      SetBasicAddress(basicAddress);
      return LoggerReader.Reset(_pw, out errorMessage, out stackTraceIfError);
    }

    /// <summary>
    /// Restart the data logger on all channels
    /// </summary>
    /// <param name="basicAddress">KMP address</param>
    /// <param name="errorMessage">Eventual error message explaining why operation wasn't successful</param>
    /// <param name="stackTraceIfError">Eventual error stack trace explaining what went wrong during operation</param>
    /// <returns>True if reset operation was successful, False if operation wasn't sucessful</returns>
    public bool ResetDataLogger(byte basicAddress, out String ErrorMessage, out String StackTraceIfError)
    {
      SetBasicAddress(basicAddress);
      // A fixed register 232 with a four-byte zero payload; writing it restarts the logger on all
      // channels.
      KmpRegister reg = new KmpRegister(232, 51, 4, 0, new List<byte> { 0, 0, 0, 0}, true);
      //Write Data logger restart all channels
      return LoggerReader.PutRegister(_pw, reg, out ErrorMessage, out StackTraceIfError);
    }

    /// <summary>
    /// Reset Total Operation Hour-counter
    /// </summary>
    /// <param name="basicAddress">KMP address</param>
    /// <param name="errorMessage">Eventual error message explaining why operation wasn't successful</param>
    /// <param name="stackTraceIfError">Eventual error stack trace explaining what went wrong during operation</param>
    /// <returns>True if reset operation was successful, False if operation wasn't sucessful</returns>
    public bool ResetInfoHourCounter(byte basicAddress, out String ErrorMessage, out String StackTraceIfError)
    {
      SetBasicAddress(basicAddress);
      // Register 175 holds the total operation hours; writing 0 resets it.
      return LoggerReader.UpdateRegister(_pw, 175, 0, out ErrorMessage, out StackTraceIfError);
    }

    /// <summary>
    /// Reset User Operation Hour-counter
    /// </summary>
    /// <param name="basicAddress">KMP address</param>
    /// <param name="errorMessage">Eventual error message explaining why operation wasn't successful</param>
    /// <param name="stackTraceIfError">Eventual error stack trace explaining what went wrong during operation</param>
    /// <returns>True if reset operation was successful, False if operation wasn't sucessful</returns>
    public bool ResetHourCounter(byte basicAddress, out String ErrorMessage, out String StackTraceIfError)
    {
      SetBasicAddress(basicAddress);
      // Register 1004 holds the user operation hours; writing 0 resets it.
      return LoggerReader.UpdateRegister(_pw, 1004, 0, out ErrorMessage, out StackTraceIfError);
    }

    /// <summary>
    /// Reset Total Error Counter
    /// </summary>
    /// <param name="basicAddress">KMP address</param>
    /// <param name="errorMessage">Eventual error message explaining why operation wasn't successful</param>
    /// <param name="stackTraceIfError">Eventual error stack trace explaining what went wrong during operation</param>
    /// <returns>True if reset operation was successful, False if operation wasn't sucessful</returns>
    public bool ResetInfoEventCounter(byte basicAddress, out String ErrorMessage, out String StackTraceIfError)
    {
      SetBasicAddress(basicAddress);
      // Register 113 holds the total error count; writing 0 resets it.
      return LoggerReader.UpdateRegister(_pw, 113, 0, out ErrorMessage, out StackTraceIfError);
    }

    /// <summary>
    /// Similar to Reset() however call to Reset includes an additional four production parameters.
    /// This function restarts MMU to setup mode port.
    /// </summary>
    /// <param name="errorMessage">Contains error message if function returns false</param>
    /// <param name="stackTraceIfError">Contains stack trace if errors occured while performing function</param>
    /// <returns>True if operation was a success, otherwise false</returns>
    public bool TotalReset(byte basicAddress, out string errorMessage, out string stackTraceIfError)
    {
      SetBasicAddress(basicAddress);
      // Unlike the other resets, this sends no password.
      return LoggerReader.ProductionInit(out errorMessage, out stackTraceIfError);
    }

  }
}
