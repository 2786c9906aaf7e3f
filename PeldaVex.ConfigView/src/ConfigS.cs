/*
 * Fixed combo-box tab for register 462, titled with the localized ambient low-limit text. Choice
 * (0), Disabled, carries -127, while the labels (3) and (6) carry the values 3 and 6.
 */
using System.Collections.Generic;
using Metertool.Localization;

namespace PeldaVex.ConfigView
{
    public class ConfigS : ComboBoxTab
    {
      public ConfigS() : base(Resources.AmbientTempLowLimit, 
                              Requirements.None, 
                              462, 
                              new List<AllowedItem>() { 
                                    new AllowedItem(-127, $"(0) {Resources.Disabled}"),
                                    new AllowedItem(3, $"(3) {Resources.ConfigS3}"),
                                    new AllowedItem(6, $"(6) {Resources.ConfigS6}")
                                    }) { }
    }
}
