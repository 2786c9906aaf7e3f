/*
 * Fixed combo-box tab, titled with the localized burst text, for register 564 with no
 * requirements. Its list offers Disabled at 125.0 as choice (0) and the values 5.0, 10.0 and 20.0
 * as choices (1) to (3).
 */
using System.Collections.Generic;
using PeldaVex.ConfigView;
using Metertool.Localization;

namespace PeldaVex.ConfigView
{
    public class ConfigP : ComboBoxTab
    {
      public ConfigP() : base(Resources.Burst, 
                              PeldaVex.ConfigView.Requirements.None,
                              564, 
                              new List<AllowedItem>() { 
                                    new AllowedItem(125.0M, $"(0) {Resources.Disabled}"),
                                    new AllowedItem(5.0M, $"(1) {Resources.ConfigP1}"),
                                    new AllowedItem(10.0M, $"(2) {Resources.ConfigP2}"), 
                                    new AllowedItem(20.0M, $"(3) {Resources.ConfigP3}")
                                        }) { } 
    }
}
