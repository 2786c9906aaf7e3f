/*
 * Configures the KWM2230 model on the dual-register base with tabs from ClsMeters.GetTabList, its
 * own data folder, two meter type codes and the protected logger address KWM2220 also uses.
 */
using System.Collections.Generic;

namespace PeldaVex.LogView.KWM
{
  public class KWM2230 : LogViewMeterDualRegisterVersion {

    public KWM2230(ClsMain loggerInteraction) : base(loggerInteraction) {
      MeterName = "flowIQ® 2200 (KWM2230)";
      MeterShortName = "KWM2230";
      DataDir = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), @"Mideno\LogView\KWM2230");
      Loggers = ClsMeters.GetTabList();
      SupportedMeterTypes = new List<ushort> { 0x2709, 0x270A };
      ProtectedLoggerAddress = 0x3E80A;
      Icon = "PeldaVex.Icons.Meters.KWM2230.png";
    }

  }
}
