// Stands in for Xamarin.Essentials.FilePicker: the file picked is the one the setting PELDAVEX_PICK_FILE names.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public class PickOptions
    {
        public string PickerTitle { get; set; }
    }

    public class FileResult : FileBase
    {
        public FileResult(string fullPath) : base(fullPath)
        {
        }
    }

    public static class FilePicker
    {
        /// <summary>
        /// Without the setting the user is taken to have cancelled, and the result is null.
        /// </summary>
        public static Task<FileResult> PickAsync(PickOptions options = null)
        {
            var path = Environment.GetEnvironmentVariable("PELDAVEX_PICK_FILE");
            Console.WriteLine($"FilePicker: \"{options?.PickerTitle}\" -> {path ?? "cancelled"}");
            return Task.FromResult(string.IsNullOrEmpty(path) ? null : new FileResult(path));
        }
    }
}
