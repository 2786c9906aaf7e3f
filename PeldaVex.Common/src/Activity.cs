/*
 * Record of one meter session: meter identity, session start time and the full paths of the entry
 * files written for it, stored by ActivityLog as JSON.
 */
using System;
using System.Collections.Generic;

namespace PeldaVex.Common
{
	public class Activity
	{
		public string MeterName { get; set; }
		public ushort MeterType { get; set; }
		public string MeterIcon { get; set; }
		public string SerialNumber { get; set; }
		public string MeterFirmware { get; set; }
		public string Crc { get; set; }
		public DateTime ActivityDate { get; set; }
		public List<string> ReadoutPaths { get; set; } = new List<string>();
	}
}
