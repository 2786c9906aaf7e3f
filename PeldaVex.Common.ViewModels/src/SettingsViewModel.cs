/*
 * Conducts a single IApplicationSettings item, adding no behavior to Caliburn.Micro's Conductor.
 */
using Caliburn.Micro;

namespace PeldaVex.Common.ViewModels {
    public class SettingsViewModel: Conductor<IApplicationSettings> {
    }
}
