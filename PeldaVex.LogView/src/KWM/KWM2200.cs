/*
 * Configures the KWM2200 model on the single-register base: display names, its own folder under
 * common application data, tabs from ClsMeters.GetTabList, two accepted meter type codes and a
 * protected logger address.
 */
using PeldaVex.LogView.Common;
using System.Collections.Generic;

namespace PeldaVex.LogView.KWM
{
  public class KWM2200 : LogViewMeterSingleRegisterVersion {

    public KWM2200(ClsMain loggerInteraction) : base(loggerInteraction) {
      MeterName = "flowIQ® 2200 (KWM2200)";
      MeterShortName = "KWM2200";
      DataDir = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), @"Mideno\LogView\KWM2200");
      Loggers = ClsMeters.GetTabList();
      SupportedMeterTypes = new List<ushort> { 0x2601, 0x2602 };
      ProtectedLoggerAddress = 0x3EFF1;
      Icon = "PeldaVex.Icons.Meters.KWM2200.png";
    }
  }
}
