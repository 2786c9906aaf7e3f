/*
 * Shares one file through the platform share sheet: the path becomes a ShareFile inside a
 * ShareFileRequest with the given title.
 */
using PeldaVex.Interfaces;
using System;
using Xamarin.Essentials;

namespace PeldaVex
{
  public class FileShare : IShareFiles
  {
    
    public async System.Threading.Tasks.Task ShareFile(string title, string path)
    {
      var request = new ShareFileRequest
      {
        Title = title,
        File = new ShareFile(path)
      };
      await Share.RequestAsync(request);
    }
  }
}
