/*
 * Configures the KWM2220 model on the dual-register base. Like KWM3220, it takes tabs from
 * ClsMeters.GetTabListVersion2, and it sets its own data folder, two meter type codes and a
 * protected address.
 */
using System.Collections.Generic;

namespace PeldaVex.LogView.KWM
{
  public class KWM2220 : LogViewMeterDualRegisterVersion {

    public KWM2220(ClsMain loggerInteraction) : base(loggerInteraction) {
      MeterName = "flowIQ® 2200 (KWM2220)";
      MeterShortName = "KWM2220";
      DataDir = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), @"Mideno\LogView\KWM2220");
      Loggers = ClsMeters.GetTabListVersion2();
      SupportedMeterTypes = new List<ushort> { 0x2701, 0x2702 };
      ProtectedLoggerAddress = 0x3E80A;
      Icon = "PeldaVex.Icons.Meters.KWM2220.png";
    }
  }
}
