/*
 * Acts as the app shell: a conductor with one active item, whose menu items are the optical port,
 * about, help and feedback pages, with the device tabs as the starting main content. Choosing a
 * menu entry, activating an item or calling ChangeContent each push the chosen view model through
 * the navigation adapter. The first two also clear MasterListAvailable. The connect-to-meter page
 * calls back into ChangeContent, and ConnectAgain makes it the main content again.
 */
using Caliburn.Micro;
using Metertool.Localization;
using Keystone.Ports;
using PeldaVex.Common.ViewModels;
using PeldaVex.ConfigView;
using PeldaVex.LogView;
using PeldaVex.ViewModels;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace PeldaVex.ViewModels
{
    public class MainViewModel : Conductor<Screen>.Collection.OneActive
    {
        private ExtendedNavigationPageAdapter _navigationService;
        private ConnectToMeterViewModel _connectToMeterViewModel;
        private Screen _selectedItem;
        private UserViewModel _currentUser;
        // property to notify if anything has changed
        private object _mainContent;
        private bool masterListAvailable;


        public MainViewModel(ExtendedNavigationPageAdapter navigationService,
            ConnectToMeterViewModel connectToMeterViewModel,
            MC603SetupViewModel mc603SetupViewModel,
            DeviceViewModel deviceViewModel,
            AboutViewModel aboutViewModel,
            ContactHelpViewModel contactHelpViewModel,
            FeedbackViewModel feedbackViewModel,
            OpticalEyePortViewModel opticalEyePortViewModel,
            AppSettingsViewModel appSettingsViewModel,
            UserViewModel userViewModel)
        {
            _currentUser = userViewModel;
            connectToMeterViewModel.DisplayName = Resources.Configuration;
            mc603SetupViewModel.DisplayName = "Registers";
            deviceViewModel.DisplayName = Resources.LogView;
            // The device tabs become MainContent but are not added to Items, so they are not among
            // the menu entries.
            MainContent = deviceViewModel;
            Items.Add(opticalEyePortViewModel);
            Items.Add(aboutViewModel);
            Items.Add(contactHelpViewModel);
            Items.Add(feedbackViewModel);

            _connectToMeterViewModel = connectToMeterViewModel;
            _connectToMeterViewModel.Parent = this;
            // The connect page gets this shell as parent and ChangeContent as its callback, so any
            // view model it passes back is pushed onto the navigation stack.
            _connectToMeterViewModel.CallBack = ChangeContent;

            IoC.Get<INativeSerial>();
            // WorkingDir is the platform's documents folder.
            _connectToMeterViewModel.WorkingDir = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);

            _navigationService = navigationService;
        }

        protected override async Task ChangeActiveItemAsync(Screen newItem, bool closePrevious, System.Threading.CancellationToken cancellationToken)
        {
            base.ChangeActiveItemAsync(newItem, closePrevious, cancellationToken);

            // A null item stops here after the base call, leaving the title and
            // MasterListAvailable unchanged.
            if (newItem is null)
                return;

            DisplayName = newItem?.DisplayName ?? "";
            MasterListAvailable = false;

            await _navigationService.NavigateToViewModelAsync(newItem, true);
        }

        /// <summary>
        /// The getter returns null whatever was set. Each set, including a null value, updates the
        /// title, clears MasterListAvailable and pushes the value.
        /// </summary>
        public new Screen SelectedItem
        {
            get { return null; }
            set
            {
                DisplayName = value?.DisplayName ?? "";
                MasterListAvailable = false;
                _navigationService.NavigateToViewModelAsync(value, true);
                NotifyOfPropertyChange(() => SelectedItem);
            }
        }

        public UserViewModel CurrentUser
        {
            get { return _currentUser; }
            set { Set(ref _currentUser, value); }
        }

        public void Logout()
        {
            // Logging out is left to the user view model; the shell only clears the flag.
            CurrentUser.Logout();
            MasterListAvailable = false;
        }

        public void ChangeContent(PropertyChangedBase propertyChangedBase)
        {
            _navigationService.NavigateToViewModelAsync(propertyChangedBase, true);
        }

        /// <summary>
        /// Attaching the view navigates to the current content; initialization does not, so the
        /// content is pushed once.
        /// </summary>
        protected override void OnViewAttached(object view, object context)
        {
            // Runs on each view attach, pushing whatever MainContent holds at that moment.
            _navigationService.NavigateToViewModelAsync(MainContent, true);
        }

        private void SetMainContent(PropertyChangedBase propertyChangedBase)
        {
            MainContent = propertyChangedBase;
            // Set in the MainContent setter already notifies when the value differs; this call
            // also notifies when the same object is assigned again.
            NotifyOfPropertyChange(() => MainContent);    // "notify" view to update its data
        }

        public void ConnectAgain()
        {
            // Nothing is navigated here; the new content is pushed the next time OnViewAttached
            // runs.
            SetMainContent(_connectToMeterViewModel);
        }

        public object MainContent
        {
            get { return _mainContent; }
            set { Set(ref _mainContent, value); }
        }

        protected override void OnActivationProcessed(Screen item, bool success)
        {
            // The flag becomes true only when the processed item is null; success is not checked.
            MasterListAvailable = item == null;
        }

        public bool MasterListAvailable
        {
            get { return masterListAvailable; }
            // This setter notifies on every assignment, even when the value is unchanged, unlike
            // the Set-based properties.
            set
            {
                masterListAvailable = value;
                NotifyOfPropertyChange("MasterListAvailable");
            }
        }

        public bool ClearOnStartUp
        {
            // Reads the app-wide Properties dictionary. The cast needs a bool stored under "Clear"
            // first, because a missing key or another type throws.
            get { return (bool)Application.Current.Properties["Clear"]; }
            set { Application.Current.Properties["Clear"] = value; }
        }
    }
}
