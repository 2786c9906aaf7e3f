using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using PeldaVex.Interfaces;

namespace PeldaVex.Tests.Export
{
    /// <summary>The share sheet: keeps a copy of each file handed to it (the code deletes some right after).</summary>
    internal class CopyingShare : IShareFiles
    {
        private readonly string _folder;
        public List<string> Copies { get; } = new List<string>();

        public CopyingShare(string folder) => _folder = folder;

        public Task ShareFile(string title, string path)
        {
            var copy = Path.Combine(_folder, "shared-" + Copies.Count + "-" + Path.GetFileName(path));
            File.Copy(path, copy);
            Copies.Add(copy);
            return Task.CompletedTask;
        }
    }

    /// <summary>Records each message shown to the user.</summary>
    internal class RecordingDialogs : IDialogService
    {
        public List<string> Messages { get; } = new List<string>();

        public Task ShowMessage(string title, string message, string cancelCaption)
        {
            Messages.Add(message);
            return Task.CompletedTask;
        }

        public Task<bool> ShowMessage(string title, string message, string cancelCaption, string acceptCaption)
        {
            Messages.Add(message);
            return Task.FromResult(true);
        }

        public Task<string> ShowActions(string title, string acceptCaption, string cancelCaption, params string[] actions) => Task.FromResult(cancelCaption);

        public Task<string> ShowDialog(string title, string message, string acceptCaption, string cancelCaption) => Task.FromResult("");
    }

    /// <summary>Keeps the view models navigated to.</summary>
    internal class RecordingNavigation : PeldaVex.Interfaces.IExtendedNavigationService
    {
        public List<object> Pages { get; } = new List<object>();

        public Task NavigateToViewModelAsync<T>(T viewModel, bool animated = true)
        {
            Pages.Add(viewModel);
            return Task.CompletedTask;
        }

        public Task NavigateToViewModelAsync<T>(T viewModel, string context, bool animated = true) => NavigateToViewModelAsync(viewModel, animated);

        public Task GoBackAsync(bool animated = true) => Task.CompletedTask;
    }

    internal class FailingEvents : ITrackEvents
    {
        public void TrackEvent(string name, IDictionary<string, string> properties = null) { }

        public void TrackError(Exception ex, IDictionary<string, string> properties = null) => throw new Exception("tracked error", ex);
    }
}
