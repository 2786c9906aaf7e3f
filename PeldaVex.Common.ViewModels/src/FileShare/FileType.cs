/*
 * Export choices switched on by FileShareManager.SaveData; ZipPassword leads to no action there.
 */
namespace PeldaVex.Common.ViewModels.FileShare
{
    public enum FileType
    {
        Excel,
        ExcelPassword,
        Zip,
        ZipPassword
    }
}
