// Stands in for Xamarin.Essentials.Share and its file types: prints the file it would hand to the share sheet.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public class FileBase
    {
        public FileBase(string fullPath)
        {
            FullPath = fullPath;
        }

        public string FullPath { get; }

        public string FileName => Path.GetFileName(FullPath);
    }

    public class ShareFile : FileBase
    {
        public ShareFile(string fullPath) : base(fullPath)
        {
        }
    }

    public class ShareFileRequest
    {
        public string Title { get; set; }
        public ShareFile File { get; set; }
    }

    public static class Share
    {
        /// <summary>
        /// The last request handed to the share sheet.
        /// </summary>
        public static ShareFileRequest LastRequest { get; private set; }

        public static Task RequestAsync(ShareFileRequest request)
        {
            LastRequest = request;
            Console.WriteLine($"Share: \"{request.Title}\" {request.File?.FullPath}");
            return Task.CompletedTask;
        }
    }
}
