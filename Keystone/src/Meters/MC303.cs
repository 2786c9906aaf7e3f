/*
 * Wraps a meter connection from KeystoneBaseModule with two kinds of helpers. The EEPROM write
 * opens the connection, sends the whole list in one request through the inherited general KMP
 * command object, passes the returned status to the base status handling and then closes. The
 * register reads take MC303Registers values, cast them to ushort and hand them to the base
 * register read.
 */
using System;
using System.Collections.Generic;

using Keystone.Ports;
using Keystone.Protocol.Apl;
using Keystone.Utilities.Registers;

namespace Keystone.Meters
{
	public class MC303 : KeystoneBaseModule
	{
		
		/// <summary>
		/// Passes every setting to the base class; stop bits default to two and the log factory
		/// defaults to null.
		/// </summary>
		public MC303(
			string port,
			int BaudRate,
			uint Retries,
			int timeout,
			INativeSerial serialPort,
			StopBits stopbits = StopBits.two,
			Func<Type, Utilities.Log.ILog> type = null)
			: base(port, BaudRate, Retries, timeout, serialPort, stopbits, type)
		{
		}

		/// <summary>
		/// Builds the meter on an existing communication object instead of a serial port, so it can
		/// be driven without real hardware.
		/// </summary>
		internal MC303(Protocol.Apl.ICommunication iCommunication)
			: base(iCommunication)
		{		
		}

		/// <summary>
		/// WriteEeprom, same request-answer as in GeneralKmpCommands, but adds a open and close and handle the status
		/// </summary>
		/// <param name="password"></param>
		/// <param name="startAddress"></param>
		/// <param name="eepromValues"></param>
		public void WriteEeprom(UInt16 password, UInt16 startAddress, List<byte> eepromValues)
		{
			this.Open();
			Keystone.Protocol.Status status = this._generalKmpCommands.WriteEeprom(password, startAddress, eepromValues);

			this.HandleStatus("WriteEeprom", status);
			this.InternalClose();
		}

		/// <summary>
		/// The enum value is used directly as the numeric register id.
		/// </summary>
		public void GetRegister(MC303Registers registerId, out KmpRegister register)
		{
			base.GetRegister((ushort)registerId, out register);
		}

		public bool GetRegister(MC303Registers registerId, out KmpRegister register, out string errorMessage, out string StackTraceIfError)
		{
			return base.GetRegister((ushort)registerId, out register, out errorMessage, out StackTraceIfError);
		}
	}
}
