/*
 * Hosts two activity-log tabs, one for log readout and one for configuration, in a conductor with
 * one active item. The constructor sets each tab's title and its search, connect and tab icons. It
 * adds the log tab first and activates it, then asks the rating helper whether to prompt for an
 * app rating. Whenever the active tab changes, the conductor takes that tab's title as its own.
 */
using System.Linq;
using Caliburn.Micro;
using Metertool.Localization;
using PeldaVex.ConfigView;
using PeldaVex.Common.ViewModels;
using PeldaVex.LogView;
using PeldaVex.Common;
using System.ComponentModel;
using PeldaVex.LogView.Common;

namespace PeldaVex.ViewModels
{
    public class DeviceViewModel : Conductor<Screen>.Collection.OneActive
    {
        public DeviceViewModel(ActivityLogViewModel<IConfigViewMeter, ConfigurationViewModel, PeldaVex.Common.ConfigView> activityConfigViewModel, ActivityLogViewModel<ILogViewMeter, TasksViewModel, PeldaVex.Common.LogView> activityLogViewModel)
        {
            activityLogViewModel.SearchIcon = "PeldaVex.Icons.UI.ic_searchicon_32px.svg";
            activityConfigViewModel.SearchIcon = "PeldaVex.Icons.UI.ic_searchicon_32px.svg";

            activityLogViewModel.DisplayName = Resources.LogView;
            activityLogViewModel.ConnectIcon = "PeldaVex.Icons.UI.ic_radio_readout_32px.svg";
            activityConfigViewModel.DisplayName = Resources.Configuration;
            activityConfigViewModel.ConnectIcon = "PeldaVex.Icons.UI.ic_radio_readout_32px.svg";
            // These two tab icons are plain names, unlike the embedded-resource paths used for the
            // other icons.
            activityLogViewModel.DisplayIcon = "ic_tab_logview_xml";
            activityConfigViewModel.DisplayIcon = "ic_tab_configuration_xml";
            Items.Add(activityLogViewModel);
            Items.Add(activityConfigViewModel);
            // First() is the log tab because of the add order above.
            ActiveItem = Items.First(); 

            PeldaVex.Common.ViewModels.RateAppViewModel.CheckForShowRating();
        }

        protected override System.Threading.Tasks.Task ChangeActiveItemAsync(Screen newItem, bool closePrevious, System.Threading.CancellationToken cancellationToken)
        {
            // A null new item gives an empty title instead of a null reference error.
            DisplayName = newItem?.DisplayName ?? "";
            return base.ChangeActiveItemAsync(newItem, closePrevious, cancellationToken);
        }
    }
}
