using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using MimeKit;
using Xunit;

namespace Zenrotro.Tests
{
    /// <summary>
    /// Starts the servers the tests need, once for every test in the "Servers" collection:
    /// aiosmtpd on 127.0.0.1:8025 writing each message into a new Maildir.
    /// </summary>
    public class ServersFixture : IDisposable
    {
        public static readonly string Root = FindRoot();
        public readonly string Maildir = Path.Combine(Path.GetTempPath(), "zenrotro-tests-" + Guid.NewGuid().ToString("N"));
        private readonly Process smtp;

        public ServersFixture()
        {
            foreach (string folder in new[] { "cur", "new", "tmp" })
                Directory.CreateDirectory(Path.Combine(Maildir, folder));

            smtp = Process.Start(new ProcessStartInfo("/usr/bin/aiosmtpd",
                "-n -l 127.0.0.1:8025 -c aiosmtpd.handlers.Mailbox " + Maildir) { UseShellExecute = false });
            WaitForPort(8025);
        }

        /// <summary>The message with this subject from the Maildir, waiting for it up to 15 seconds.</summary>
        public MimeMessage Received(string subject)
        {
            for (int i = 0; i < 150; i++)
            {
                foreach (string file in Directory.GetFiles(Path.Combine(Maildir, "new")))
                {
                    MimeMessage message = MimeMessage.Load(file);
                    if (message.Subject == subject)
                        return message;
                }
                Thread.Sleep(100);
            }
            throw new TimeoutException("No message with subject " + subject);
        }

        private static void WaitForPort(int port)
        {
            for (int i = 0; ; i++)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", port))
                        return;
                }
                catch (SocketException)
                {
                    if (i == 300)
                        throw;
                    Thread.Sleep(100);
                }
            }
        }

        private static string FindRoot()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "001_Zenrotro")))
                dir = Path.GetDirectoryName(dir.TrimEnd('/'));
            return dir;
        }

        public void Dispose()
        {
            smtp.Kill();
            smtp.WaitForExit();
        }
    }

    [CollectionDefinition("Servers")]
    public class ServersCollection : ICollectionFixture<ServersFixture>
    {
    }
}
