// Stands in for Xamarin.Essentials.Email: prints the mail it would hand to the mail app.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public class EmailMessage
    {
        public string Subject { get; set; }
        public string Body { get; set; }
        public List<string> To { get; set; } = new List<string>();
    }

    public static class Email
    {
        /// <summary>
        /// The last message handed to the mail app.
        /// </summary>
        public static EmailMessage LastMessage { get; private set; }

        public static Task ComposeAsync(EmailMessage message)
        {
            LastMessage = message;
            Console.WriteLine($"Email: to {string.Join(", ", message.To ?? new List<string>())}, subject \"{message.Subject}\", body \"{message.Body}\"");
            return Task.CompletedTask;
        }
    }
}
