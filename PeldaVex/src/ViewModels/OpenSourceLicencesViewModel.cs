/*
 * Screen whose only setup is taking its title from the localized OpenSourceLicences resource.
 */
using Caliburn.Micro;

namespace PeldaVex.ViewModels
{
    public class OpenSourceLicencesViewModel : Screen
    {
        public OpenSourceLicencesViewModel()
        {
            DisplayName = Metertool.Localization.Resources.OpenSourceLicences;
        }
    }
}
