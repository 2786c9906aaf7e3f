/*
 * Fixed combo-box tab for register 461, titled with the localized ambient high-limit text. Choice
 * (0), Disabled, carries 127, while the labels (3) and (6) carry the values 35 and 45.
 */
using System.Collections.Generic;
using Metertool.Localization;

namespace PeldaVex.ConfigView
{
    public class ConfigU : ComboBoxTab
    {
      public ConfigU() : base(Resources.AmbientTempHighLimit, 
                              Requirements.None, 
                              461, 
                              new List<AllowedItem>() { 
                                    new AllowedItem(127, $"(0) {Resources.Disabled}"),
                                    new AllowedItem(35, $"(3) {Resources.ConfigU3}"),
                                    new AllowedItem(45, $"(6) {Resources.ConfigU6}")
                                    }) { }
    }
}
