/*
 * Configures the KWM3220 model on the dual-register base. It shares ClsMeters.GetTabListVersion2
 * and the protected logger address with KWM2220 but has its own data folder and two meter type
 * codes.
 */
using System.Collections.Generic;

namespace PeldaVex.LogView.KWM
{
  public class KWM3220 : LogViewMeterDualRegisterVersion {

    public KWM3220(ClsMain loggerInteraction) : base(loggerInteraction) {
      MeterName = "flowIQ® 2200/3200 (KWM3220)";
      MeterShortName = "KWM3220";
      DataDir = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), @"Mideno\LogView\KWM3220");
      Loggers = ClsMeters.GetTabListVersion2();
      SupportedMeterTypes = new List<ushort> { 0x2703, 0x2704 };
      ProtectedLoggerAddress = 0x3E80A;
      Icon = "PeldaVex.Icons.Meters.KWM3220.png";
    }
  }
}
