using System.Threading.Tasks;

namespace PeldaVex.Interfaces
{
    /// <summary>
    /// Hands a file to the system's share sheet.
    /// </summary>
    public interface IShareFiles
    {
        Task ShareFile(string title, string path);
    }
}
