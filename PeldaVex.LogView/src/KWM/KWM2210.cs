/*
 * Configures the KWM2210 model on the dual-register base: names, its own folder under common
 * application data, tabs from ClsMeters.GetTabList, two accepted meter type codes and a protected
 * logger address.
 */
using System.Collections.Generic;

namespace PeldaVex.LogView.KWM
{
  public class KWM2210 : LogViewMeterDualRegisterVersion {

    public KWM2210(ClsMain loggerInteraction) : base(loggerInteraction) {
      MeterName = "flowIQ® 2200 (KWM2210)";
      MeterShortName = "KWM2210";
      DataDir = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), @"Mideno\LogView\KWM2210");
      Loggers = ClsMeters.GetTabList();
      SupportedMeterTypes = new List<ushort> { 0x2605, 0x2606 };
      ProtectedLoggerAddress = 0x3EFF1; 
      Icon = "PeldaVex.Icons.Meters.KWM2210.png";
    }
  }
}
