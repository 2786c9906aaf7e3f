/*
 * Declares going back one navigation step, animated unless told otherwise.
 */
using System.Threading.Tasks;

namespace PeldaVex.Interfaces
{
    public interface INavigationService
    {
        Task GoBackAsync(bool animated = true);
    }
}
