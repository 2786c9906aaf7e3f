/*
 * Wraps a communication object in serial-port housekeeping. The public constructor builds that
 * object through a factory from port, timing, retry and stop-bit settings, and the internal
 * constructor takes a ready-made one. Port name, baud rate and timeout go straight to its
 * settings, and a refused address change becomes a KeystoneException. Overloads with an out
 * message catch any exception and return false with its text.
 */
using System;
using Keystone.Ports;
using Keystone.Protocol.Apl;
using Keystone.Protocol.Frame;
using Keystone.Protocol.Dll;
using Keystone.Utilities.Log;

namespace Keystone
{
	public class KeystoneBase
	{
		public event Action<object, string, KmpFrame> CommunicationFailure;

		/// <summary>
		/// Raises the event with this instance as the sender, so the sender argument passed in is
		/// dropped.
		/// </summary>
		private void OnComfailure(object sender, string e, KmpFrame f)
		{
			CommunicationFailure?.Invoke(this, e, f);
		}

		protected ICommunication _kmpCommunication;

		public KeystoneBase(string comPort, int BaudRate, uint Retries, int timeout, INativeSerial nativeSerial, StopBits stopbits = StopBits.One, Func<Type, ILog> logtype = null)
		{
			// The log factory is replaced only when one is supplied. The assignment goes through
			// LogManager rather than this instance, so the change is not limited to this object.
			if (logtype != null)
				LogManager.GetLog = logtype;

			_kmpCommunication = KmpCommunicationFactory.GetKmpCommunication(comPort, timeout, Retries, BaudRate, stopbits, nativeSerial);
		}

		internal KeystoneBase(ICommunication icom)
		{
			_kmpCommunication = icom;
		}

		public int Timeout
		{
			get => _kmpCommunication.Timeout;
			set => _kmpCommunication.Timeout = value;
		}

		/// <summary>
		/// Only InternalClose reads this; the public Close closes the port regardless.
		/// </summary>
		public bool StayOpen { get; set; } = false;

		public void SetBasicAddress(byte addr)
		{
			if (!_kmpCommunication.SetBasicAddress(addr))
				throw new KeystoneException("Could not change basic address as work is in progress");
		}

		public void SetExtendedAddress(ushort dest, ushort source, ExtendedRevision rev)
		{

			if (!_kmpCommunication.SetExtendedAddress(dest, source, rev))
				throw new KeystoneException("Could not change extended address as work is in progress");
		}

		public void SetBaudRate(int BaudRate)
		{
			_kmpCommunication.SerialSettings.Baud = BaudRate;
		}

		public void Close()
		{
			if (_kmpCommunication.SerialSettings.IsOpen)
				_kmpCommunication.SerialSettings.Close();


		}

		/// <summary>
		/// Lets derived operations release the port after each use, unless StayOpen keeps it open
		/// across several requests.
		/// </summary>
		protected void InternalClose()
		{
			if (_kmpCommunication.SerialSettings.IsOpen)
				if (!StayOpen)
					_kmpCommunication.SerialSettings.Close();

		}

		public string GetComPort()
		{
			return (_kmpCommunication.SerialSettings.PortName);
		}

		public void Open()
		{
			if (!_kmpCommunication.SerialSettings.IsOpen)
				_kmpCommunication.SerialSettings.Open();
		}

		public bool Open(out string ErrorMessage)
		{
			// Set before the try so the out value is assigned on every path.
			ErrorMessage = "";
			try
			{
				Open();
			}
			catch (Exception ex)
			{
				ErrorMessage += ex.Message;
				return false;
			}
			return true;
		}

		public bool Close(out string ErrorMessage)
		{
			ErrorMessage = "";
			try
			{
				Close();
			}
			catch (Exception ex)
			{
				ErrorMessage += ex.Message;
				return false;
			}
			return true;
		}

		public void SetComPort(string comPort)
		{
			_kmpCommunication.SerialSettings.PortName = comPort;
		}

		public void SetComPort(string comPort, int BaudRate)
		{
			_kmpCommunication.SerialSettings.PortName = comPort;
			_kmpCommunication.SerialSettings.Baud = BaudRate;
		}

		public virtual bool SetComPort(string comPort, out string ErrorMessage)
		{
			// Keeps whatever baud rate is currently set.
			return SetComPort(comPort, _kmpCommunication.SerialSettings.Baud, out ErrorMessage);
		}


		public bool SetComPort(string comPort, int BaudRate, out string ErrorMessage)
		{
			ErrorMessage = "";
			try
			{
				// If assigning the port name throws, the baud rate is left unchanged.
				_kmpCommunication.SerialSettings.PortName = comPort;
				_kmpCommunication.SerialSettings.Baud = BaudRate;
			}
			catch (Exception ex)
			{
				ErrorMessage = ex.Message;
				return false;
			}
			return true;
		}
	}
}
