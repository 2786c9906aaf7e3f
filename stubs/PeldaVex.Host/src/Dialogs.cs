// Stand-in for the Android head's dialogs: page alerts, action sheets and prompts, answered from a queue.
using System;
using System.Collections.Concurrent;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace PeldaVex.Host
{
    /// <summary>
    /// Each dialog takes the next answer: the caption of the button pressed, or for a prompt the
    /// text entered. With no answer left, the dialog is cancelled.
    /// </summary>
    public static class Dialogs
    {
        /// <summary>Answers for the run, separated by '|'.</summary>
        public const string AnswersSetting = "PELDAVEX_DIALOG_ANSWERS";

        public static readonly ConcurrentQueue<string> Answers = new ConcurrentQueue<string>();

        private static readonly object Listener = new object();
        private static bool _listening;

        internal static void Listen()
        {
            foreach (var answer in (Environment.GetEnvironmentVariable(AnswersSetting) ?? "").Split('|').Where(a => a != ""))
                Answers.Enqueue(answer);

            lock (Listener)
            {
                if (_listening)
                    return;
                _listening = true;
            }
            MessagingCenter.Subscribe<Page, AlertArguments>(Listener, Page.AlertSignalName, (page, alert) =>
                alert.SetResult(Answer("Alert", alert.Title, alert.Message, alert.Cancel, alert.Accept, alert.Cancel) == alert.Accept));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(Listener, Page.ActionSheetSignalName, (page, sheet) =>
                sheet.SetResult(Answer("Action sheet", sheet.Title, null, sheet.Cancel, new[] { sheet.Destruction }.Concat(sheet.Buttons).Append(sheet.Cancel).ToArray())));
            MessagingCenter.Subscribe<Page, PromptArguments>(Listener, Page.PromptSignalName, (page, prompt) =>
            {
                var text = Answer("Prompt", prompt.Title, prompt.Message, prompt.Cancel, prompt.Accept, prompt.Cancel);
                prompt.SetResult(text == prompt.Cancel ? null : text);
            });
        }

        private static string Answer(string kind, string title, string message, string cancel, params string[] buttons)
        {
            if (!Answers.TryDequeue(out var answer))
                answer = cancel;
            Console.WriteLine($"{kind}: \"{title}\" {message} [{string.Join(", ", buttons.Where(b => b != null))}] -> {answer}");
            return answer;
        }
    }
}
