/*
 * Base for a settings tab that owns an ordered list of items plus the metadata a screen needs;
 * subclasses implement reading and writing.
 */
using System.Collections.Generic;

namespace PeldaVex.ConfigView
{
	public abstract class RegisterTab : IRegisterTab
	{
		protected RegisterTab(string headline, RegisterType registerType, Requirements requirements,
			List<IItems> registerItems, uint minVersion)
		{
			Headline = headline;
			this.RegisterType = registerType;
			this.Requirements = requirements;
			RegisterItems = registerItems;
			MinVersion = minVersion;
		}
		/// <summary>
		/// Settable and not filled by the constructor, so it must be assigned before GetValue or
		/// SetValue run.
		/// </summary>
		public ConfigurationCommunication ConfigurationCommunication { get; set; }

		public string Headline { get; }
		public RegisterType RegisterType { get; }

		public Requirements Requirements { get; }

		public uint MinVersion { get; }

		public List<IItems> RegisterItems { get; }

		public abstract bool GetValue(out object value, out string errorMessage, out string stackTraceIfError);

		public abstract bool SetValue(object value, out string errorMessage, out string stackTraceIfError);
	}
}
