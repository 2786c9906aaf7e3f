// Stand-in for Caliburn.Micro.Xamarin.Forms: the navigation service the app registers and extends.
using System.Threading.Tasks;

namespace Caliburn.Micro.Xamarin.Forms
{
    public interface INavigationService
    {
        Task GoBackAsync(bool animated = true);
    }
}
