/*
 * Chooses a serial port across several INativeSerial implementations and returns the port name
 * with the implementation that reported it, or the NoPortsAvailable text with null. Names
 * containing the preferred text win, then (in the listing variants) names containing the current
 * port, then the first name found. SelectComports is the main entry: it re-tests the cached static
 * PortImplementation by opening and closing it. It then either probes for a candidate when
 * AutoFindPort is set, after location, permission and Bluetooth checks, or falls back to listing
 * names. The last auto-found port is kept in the "PreviousPort" preference and passed to later
 * probes.
 */
using PeldaVex.Interfaces;

using Keystone.Ports;

using Metertool.Localization;

using Xamarin.Essentials;

using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace PeldaVex.Common
{
	public class ComportPicker
	{
		private List<INativeSerial> _serialPorts;
		private readonly IBluetoothService _bluetoothService;
		private readonly IDialogService _dialogService;
		/// <summary>
		/// Static, so shared by every picker; set by SelectCandidateComport and reused by
		/// SelectComports until it fails to open.
		/// </summary>
		public static (string Port, INativeSerial Implementation) PortImplementation { get; private set; }
		public static string CurrentPort { get; set; }
		public static bool AutoFindPort { get; set; } = false;
		/// <summary>
		/// Matched with string.Contains, which is ordinal and case-sensitive.
		/// </summary>
		public static string PreferedPort { get; set; } = "usb";

		public ComportPicker(List<INativeSerial> serialPorts, IBluetoothService bluetoothService, IDialogService dialogService)
		{
			_serialPorts     = serialPorts;
			_bluetoothService = bluetoothService;
			_dialogService    = dialogService;
		}

		public List<string> GetAvailableComportNames()
		{
			var result = new List<string>();

			// Names from every implementation are concatenated; duplicates are kept.
			foreach (var serialPort in _serialPorts)
			{
				foreach (var port in serialPort.GetPortNames())
				{
					result.Add(port);
				}
			}

			return result;
		}
		
		public async Task<(string Port, INativeSerial Implementation)> SelectCandidateComport(string previeousPort, string preferredPort)
		{
			var names = new Dictionary<string, INativeSerial>();
			foreach (var serialPort in _serialPorts)
			{
				// Implementations are probed one after another, so their waits add up; when two
				// report the same name, the first keeps it.
				var candidateName = await serialPort.FindCandidatePortAsync(20000, previeousPort);
				if (candidateName != null && !names.ContainsKey(candidateName))
				{
					names.Add(candidateName, serialPort);
				}
			}

			// An empty preferredPort matches every name, and a null one makes Contains throw
			// ArgumentNullException.
			var preferedPorts = names.Keys.Where(k => k.Contains(preferredPort)).ToList();

			if (preferedPorts.Any())
			{
				PortImplementation = (preferedPorts.First(), names[preferedPorts.First()]);
				return (preferedPorts.First(), names[preferedPorts.First()]);
			}

			// "First" is the first key as the dictionary enumerates them.
			if (names.Keys.Any())
			{
				PortImplementation = (names.Keys.First(), names[names.Keys.First()]);
				return (names.Keys.First(), names[names.Keys.First()]);
			}

			PortImplementation = (Resources.NoPortsAvailable, null);
			return (Resources.NoPortsAvailable, null);
		}

		//Tries to select port based on given name otherwise returns first or if no ports are available null
		public (string Port, INativeSerial Implementation) SelectComport(string currentPort, string preferredPort)
		{
			var names = new Dictionary<string, INativeSerial>();
			foreach (var serialPort in _serialPorts)
			{
				foreach (var portName in serialPort.GetPortNames())
				{
					// Dictionary.Add throws ArgumentException if two implementations list the same
					// port name.
					names.Add(portName, serialPort);
				}
			}

			var preferedPorts = names.Keys.Where(k => k.Contains(preferredPort));

			var currentList = names.Keys.Where(k => k.Contains(currentPort)).ToList();
			var preferedList = preferedPorts.ToList();

			if (preferedList.Any())
			{
				return (preferedList.First(), names[preferedList.First()]);
			}

			if (currentList.Any())
			{
				return (currentList.First(), names[currentList.First()]);
			}

			if (names.Keys.Any())
			{
				return (names.Keys.First(), names[names.Keys.First()]);
			}
			
			return (Resources.NoPortsAvailable, null);
		}

		public async Task<(string Port, INativeSerial Implementation)> SelectComports(string currentPort, string preferredPort)
		{
			// A cached port that opens is closed again and returned as is, ignoring currentPort
			// and preferredPort.
			if (PortImplementation.Implementation != null)
			{
				try
				{
					PortImplementation.Implementation.Open();
					if (PortImplementation.Implementation.IsOpen)
					{
						PortImplementation.Implementation.Close();
						return PortImplementation;
					}
					// When the cached port does not open or throws, both the cache and the stored
					// preference are cleared, so the next probe has no hint.
					Xamarin.Essentials.Preferences.Set("PreviousPort", "");
					PortImplementation = (Resources.NoPortsAvailable, null);
				}
				catch
				{
					Xamarin.Essentials.Preferences.Set("PreviousPort", "");
					PortImplementation = (Resources.NoPortsAvailable, null);
				}
			}

			if (AutoFindPort)
			{
				if (!_bluetoothService.LocationServiceCheck())
				{
					// The branches differ only in whether the location message is shown, which
					// happens when the dialog returns true; no port is returned either way.
					if (await _dialogService.ShowMessage(Resources.Message, Resources.YouMustEnableLocationServicesToUseConnectToMeter, Resources.No, Resources.Yes))
					{
						_bluetoothService.ShowLocationServiceMessage();
						return (Resources.NoPortsAvailable, null);
					}
					return (Resources.NoPortsAvailable, null);
				}

				if (!await _bluetoothService.PermissionCheck())
				{
					await _dialogService.ShowMessage(Resources.Message,
					                                 Resources.YouMustGivePermissionToUseAutomaticProbe,
					                                 Resources.OK);
					return (Resources.NoPortsAvailable, null);
				}

				if (!_bluetoothService.IsEnabeled)
				{
					if (await _dialogService.ShowMessage(Resources.Message, Resources.DoYouWantToTurnOnBluetooth, Resources.No, Resources.Yes))
					{
						// Bluetooth is switched on and the probe goes ahead without checking the
						// state again.
						_bluetoothService.EnableBluetooth();
					}
					else
					{
						return (Resources.NoPortsAvailable, null);
					}
				}

				var previousPort = Xamarin.Essentials.Preferences.Get("PreviousPort", "");
				var (port, implementation) = await SelectCandidateComport(previousPort, preferredPort);
				// Only a real port name is remembered as the hint for the next probe.
				if (port != Resources.NoPortsAvailable)
				{
					Xamarin.Essentials.Preferences.Set("PreviousPort", port);
				}
				else if (port.IndexOf("usb", System.StringComparison.OrdinalIgnoreCase) >= 0)
				{
					Xamarin.Essentials.Preferences.Set("PreviousPort", "");
				}
				return (port, implementation);
			}

			// Without auto-find, the synchronous listing result is wrapped in a completed task.
			return await Task.FromResult(SelectComport(currentPort, preferredPort));
		}

		//Tries to select port based on given name otherwise returns first or if no ports are available null
		public async Task<(string Port, INativeSerial Implementation)> SelectComportAsync(string currentPort, string preferredPort)
		{
			var names = new Dictionary<string, INativeSerial>();
			foreach (var serialPort in _serialPorts)
			{
				foreach (var portName in await serialPort.GetPortNamesAsync())
				{
					names.Add(portName, serialPort);
				}
			}

			var preferedPorts = names.Keys.Where(k => k.Contains(preferredPort));

			var currentList = names.Keys.Where(k => k.Contains(currentPort)).ToList();
			var preferedList = preferedPorts.ToList();

			if (preferedList.Any())
			{
				return (preferedList.First(), names[preferedList.First()]);
			}

			if (currentList.Any())
			{
				return (currentList.First(), names[currentList.First()]);
			}

			if (names.Keys.Any())
			{
				return (names.Keys.First(), names[names.Keys.First()]);
			}
			return (Resources.NoPortsAvailable, null);
		}
	}
	
	
}
