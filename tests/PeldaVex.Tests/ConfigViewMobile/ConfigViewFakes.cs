using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PeldaVex.Interfaces;

namespace PeldaVex.Tests.ConfigViewMobile
{
    /// <summary>Records the messages the configuration screens show; prompts are accepted.</summary>
    internal class ConfigDialogs : IDialogService
    {
        public List<(string Title, string Message)> Messages { get; } = new List<(string, string)>();

        public Task ShowMessage(string title, string message, string cancelCaption)
        {
            lock (Messages) Messages.Add((title, message));
            return Task.CompletedTask;
        }

        public Task<bool> ShowMessage(string title, string message, string cancelCaption, string acceptCaption)
        {
            lock (Messages) Messages.Add((title, message));
            return Task.FromResult(true);
        }

        public Task<string> ShowActions(string title, string acceptCaption, string cancelCaption, params string[] actions) => Task.FromResult(cancelCaption);

        public Task<string> ShowDialog(string title, string message, string acceptCaption, string cancelCaption) => Task.FromResult(cancelCaption);
    }

    internal class ConfigEvents : ITrackEvents
    {
        public List<Exception> Errors { get; } = new List<Exception>();

        public void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
        }

        public void TrackError(Exception ex, IDictionary<string, string> properties = null) => Errors.Add(ex);
    }

    /// <summary>Keeps the view model the connect screen navigates to.</summary>
    internal class RecordingNavigation : PeldaVex.Interfaces.IExtendedNavigationService
    {
        public object ViewModel { get; private set; }

        public Task GoBackAsync(bool animated = true) => Task.CompletedTask;

        public Task NavigateToViewModelAsync<T>(T viewModel, bool animated = true)
        {
            ViewModel = viewModel;
            return Task.CompletedTask;
        }

        public Task NavigateToViewModelAsync<T>(T viewModel, string context, bool animated = true) => NavigateToViewModelAsync(viewModel, animated);
    }
}
