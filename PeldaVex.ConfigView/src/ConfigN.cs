/*
 * Fixed combo-box tab, titled with the localized leak text, that edits register 563 with no
 * requirements. Each choice pairs a decimal value with a numbered localized label: choice (0),
 * Disabled, carries 125.00, and choices (1) to (5) rise from 0.10 to 2.00.
 */
using System.Collections.Generic;
using Metertool.Localization;

namespace PeldaVex.ConfigView
{
    public class ConfigN : ComboBoxTab
    {
      public ConfigN() : base(Resources.Leak, 
                              Requirements.None, 
                              563, 
                              new List<AllowedItem>() { 
                                    new AllowedItem(125.00M, $"(0) {Resources.Disabled}"),
                                    new AllowedItem(0.10M, $"(1) {Resources.ConfigN1}"),
                                    new AllowedItem(0.25M, $"(2) {Resources.ConfigN2}"), 
                                    new AllowedItem(0.50M, $"(3) {Resources.ConfigN3}"),
                                    new AllowedItem(1.00M, $"(4) {Resources.ConfigN4}"),
                                    new AllowedItem(2.00M, $"(5) {Resources.ConfigN5}")
                                    }) { }
    }
}
