/*
 * Configures the KWM3230 model on the dual-register base with tabs from ClsMeters.GetTabList, its
 * own data folder, two accepted meter type codes and the protected address KWM3220 also sets.
 */
using System.Collections.Generic;

namespace PeldaVex.LogView.KWM
{
  public class KWM3230 : LogViewMeterDualRegisterVersion {

    public KWM3230(ClsMain loggerInteraction) : base(loggerInteraction) {
      MeterName = "flowIQ® 2200/3200 (KWM3230)";
      MeterShortName = "KWM3230";
      DataDir = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), @"Mideno\LogView\KWM3230");
      Loggers = ClsMeters.GetTabList();
      SupportedMeterTypes = new List<ushort> { 0x270B, 0x270C };
      ProtectedLoggerAddress = 0x3E80A;
      Icon = "PeldaVex.Icons.Meters.KWM3230.png";
    }

  }
}
