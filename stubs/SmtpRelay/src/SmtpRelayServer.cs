// Stands in for the SMTP relay that the rate-app feedback mail is sent through: a tiny SMTP server on 127.0.0.1 that records each message it receives.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace SmtpRelay
{
    /// <summary>A message as the relay received it: envelope sender and recipients, and the raw DATA text.</summary>
    public class ReceivedMail
    {
        public string From { get; set; }
        public List<string> To { get; } = new List<string>();
        public string Data { get; set; }
    }

    /// <summary>
    /// Listens on a free port of 127.0.0.1, speaks the SMTP the app's SmtpClient sends (EHLO,
    /// MAIL, RCPT, DATA, QUIT) and keeps every message it accepts.
    /// </summary>
    public sealed class SmtpRelayServer : IDisposable
    {
        private readonly TcpListener _listener;
        private readonly List<ReceivedMail> _messages = new List<ReceivedMail>();

        private SmtpRelayServer()
        {
            _listener = new TcpListener(IPAddress.Loopback, 0);
            _listener.Start();
            Task.Run(AcceptLoop);
        }

        public static SmtpRelayServer Start() => new SmtpRelayServer();

        public string Host => IPAddress.Loopback.ToString();

        public int Port => ((IPEndPoint)_listener.LocalEndpoint).Port;

        public IReadOnlyList<ReceivedMail> Messages
        {
            get { lock (_messages) return _messages.ToArray(); }
        }

        public void Dispose() => _listener.Stop();

        private async Task AcceptLoop()
        {
            while (true)
            {
                TcpClient client;
                try { client = await _listener.AcceptTcpClientAsync(); }
                catch (Exception) { return; } // stopped
                _ = Task.Run(() => Serve(client));
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            using (var stream = client.GetStream())
            using (var reader = new StreamReader(stream, Encoding.ASCII))
            using (var writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true })
            {
                try
                {
                    writer.WriteLine("220 localhost SMTP relay stand-in");
                    var mail = new ReceivedMail();
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        // Only the first four characters pick the command, and anything but EHLO,
                        // MAIL, RCPT, DATA and QUIT gets 502 here. That includes HELO, RSET and
                        // NOOP, which an SMTP server accepts.
                        var command = line.Length >= 4 ? line.Substring(0, 4).ToUpperInvariant() : line.ToUpperInvariant();
                        switch (command)
                        {
                            case "EHLO":
                                writer.WriteLine("250 localhost");
                                break;
                            case "MAIL":
                                mail.From = Address(line);
                                writer.WriteLine("250 OK");
                                break;
                            case "RCPT":
                                mail.To.Add(Address(line));
                                writer.WriteLine("250 OK");
                                break;
                            case "DATA":
                                writer.WriteLine("354 End data with <CR><LF>.<CR><LF>");
                                mail.Data = ReadData(reader);
                                lock (_messages) _messages.Add(mail);
                                mail = new ReceivedMail();
                                writer.WriteLine("250 OK: queued");
                                break;
                            case "QUIT":
                                writer.WriteLine("221 Bye");
                                return;
                            default:
                                writer.WriteLine("502 Command not implemented");
                                break;
                        }
                    }
                }
                catch (IOException)
                {
                    // The client went away.
                }
            }
        }

        private static string Address(string line)
        {
            var start = line.IndexOf('<');
            var end = line.IndexOf('>');
            return start >= 0 && end > start ? line.Substring(start + 1, end - start - 1) : line.Substring(line.IndexOf(':') + 1).Trim();
        }

        private static string ReadData(StreamReader reader)
        {
            var data = new StringBuilder();
            string line;
            // If the input ends before the lone dot, the text read so far is returned and Serve
            // still keeps it as a message. An SMTP server accepts a message only once the
            // terminating dot arrives.
            while ((line = reader.ReadLine()) != null && line != ".")
            {
                // A leading dot was doubled by the sender (dot-stuffing).
                data.Append(line.StartsWith("..") ? line.Substring(1) : line).Append("\r\n");
            }
            return data.ToString();
        }
    }
}
