/*
 * Runs the main shell. It conducts one active screen at a time and exposes the current view model
 * as MainContent for the view to bind to. The constructor configures the injected connect-to-meter
 * view model with a fixed working directory and port, and makes this shell its parent.
 * Initialization and ConnectAgain both activate that view model and then swap it into MainContent.
 * DeleteModules passes a fixed folder to the loader, and MasterListAvailable records whether the
 * last processed activation was for a null item.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using PeldaVex.Modules;

namespace PeldaVex.Common.ViewModels {
    public class MainViewModel : Conductor<Screen>.Collection.OneActive {
        private ConnectToMeterViewModel _connectToMeterViewModel;
        private Loader _loader;
        private object _mainContent;
        private bool masterListAvailable;
        private bool _canDeleteModules = true;
        public MainViewModel(ConnectToMeterViewModel connectToMeterViewModel, Loader loader) {
            _connectToMeterViewModel = connectToMeterViewModel;
            _loader = loader;
            _connectToMeterViewModel.Parent = this;
            // WorkingDir and Comport are hard-coded; DeleteModules targets a modules folder
            // beneath this same path.
            _connectToMeterViewModel.WorkingDir = @"c:\mtx";
            _connectToMeterViewModel.Comport = "Com8";
        }

        protected override Task OnInitializeAsync(CancellationToken cancellationToken) {
            ActivateItemAsync(_connectToMeterViewModel, CancellationToken.None);
            ChangeContent(_connectToMeterViewModel);
            return Task.FromResult(true);
        }

        /// <summary>
        /// Set raises PropertyChanged only when the value differs, so the explicit notify also
        /// refreshes the binding when the same view model is set again.
        /// </summary>
        public void ChangeContent(PropertyChangedBase propertyChangedBase) {
            MainContent = propertyChangedBase;
            NotifyOfPropertyChange(() => MainContent);
        }

        public void ConnectAgain() {
            // By Caliburn.Micro's naming convention, CanDeleteModules guards the DeleteModules
            // action, so reconnecting turns that action off, and nothing here turns it back on.
            CanDeleteModules = false;

            ActivateItemAsync(_connectToMeterViewModel, CancellationToken.None);
            ChangeContent(_connectToMeterViewModel);
        }

        public void DeleteModules() {
            _loader.DeleteModules(@"C:\mtx\modules");
        }

        public bool CanDeleteModules {
            get => _canDeleteModules;
            set => Set(ref _canDeleteModules, value);
        }

        public object MainContent
        {
            get => _mainContent;
            set => Set(ref _mainContent, value);
        }

        protected override void OnActivationProcessed(Screen item, bool success)
        {
            // True only when the item just processed is null, meaning no screen ended up
            // activated.
            MasterListAvailable = item == null;
        }

        public bool MasterListAvailable
        {
            get => masterListAvailable;
            set
            {
                masterListAvailable = value;
                NotifyOfPropertyChange("MasterListAvailable");
            }
        }

        public void GotoSettings() {
        }
    }
}
