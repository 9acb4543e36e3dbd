/*
 * Shared xUnit collection fixture that starts the servers once and stops them at the end. The
 * constructor prepares a temporary run directory with a Maildir, resets the web form's App_Data
 * and copies the helper assembly into its bin. It then starts three server processes and blocks
 * until each one's port accepts connections. Tests poll the Maildir's new folder by subject
 * through Received or Find. Dispose kills the processes in reverse start order.
 */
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
    /// Starts the servers the tests need, once for every test in the "Servers" collection, as the
    /// start command does: aiosmtpd on 127.0.0.1:8025 writing each message into a new Maildir,
    /// fastcgi-mono-server4 with the site at /, the stand-in at /stubs and the test page
    /// tests/WebForm at /webform, and nginx in front on http://127.0.0.1:8080/.
    /// </summary>
    public class ServersFixture : IDisposable
    {
        /// <summary>
        /// Static, so the root is found once per test run by walking up from the test binary's
        /// folder. The other paths are built from it.
        /// </summary>
        public static readonly string Root = FindRoot();
        public static readonly string WebForm = Path.Combine(Root, "tests", "WebForm");
        /// <summary>
        /// A fresh GUID keeps each run's directory apart. Every started process uses it as its
        /// working directory, and the web server is also given it as its prefix.
        /// </summary>
        private static readonly string Run = Path.Combine(Path.GetTempPath(), "zenrotro-tests-" + Guid.NewGuid().ToString("N"));
        public readonly string Maildir = Path.Combine(Run, "maildir");
        private readonly Process smtp, site, nginx;

        public ServersFixture()
        {
            // cur, new and tmp are the three folders a Maildir needs. Find reads only new.
            foreach (string folder in new[] { "cur", "new", "tmp" })
                Directory.CreateDirectory(Path.Combine(Maildir, folder));
            Directory.CreateDirectory(Path.Combine(Run, "tmp"));
            // App_Data is deleted and recreated, so it starts each run empty of the files the web
            // form saves.
            if (Directory.Exists(Path.Combine(WebForm, "App_Data")))
                Directory.Delete(Path.Combine(WebForm, "App_Data"), true);
            Directory.CreateDirectory(Path.Combine(WebForm, "App_Data"));
            Directory.CreateDirectory(Path.Combine(WebForm, "bin"));
            // Overwrites the web form's copy of the helper assembly with the one the tests load,
            // so both run the same build.
            File.Copy(typeof(minoNia.Web.Tools.MailMessage).Assembly.Location, Path.Combine(WebForm, "bin", "minoNia.Web.Tools.dll"), true);

            smtp = Start("/usr/bin/aiosmtpd", "-n -l 127.0.0.1:8025 -c aiosmtpd.handlers.Mailbox " + Maildir);
            site = Start("fastcgi-mono-server4", string.Format("/applications=/:{0}/Zenrotro,/stubs:{0}/stubs,/webform:{1} /socket=tcp:127.0.0.1:9000", Root, WebForm));
            nginx = Start("nginx", string.Format("-p {0}/ -c {1}/host/nginx.conf", Run, Root));
            // Process.Start returns before the servers are listening, so each port is polled until
            // it answers.
            WaitForPort(8025);
            WaitForPort(9000);
            WaitForPort(8080);
        }

        /// <summary>The message with this subject from the Maildir, waiting for it up to 15 seconds.</summary>
        public MimeMessage Received(string subject)
        {
            // 150 tries with a 100 ms sleep between them make up the 15-second limit.
            for (int i = 0; i < 150; i++)
            {
                MimeMessage message = Find(subject);
                if (message != null)
                    return message;
                Thread.Sleep(100);
            }
            throw new TimeoutException("No message with subject " + subject);
        }

        /// <summary>The message with this subject in the Maildir now, or null.</summary>
        public MimeMessage Find(string subject)
        {
            foreach (string file in Directory.GetFiles(Path.Combine(Maildir, "new")))
            {
                // Every file is parsed in full on each poll. The first match in directory order
                // wins, so subjects must be unique.
                MimeMessage message = MimeMessage.Load(file);
                if (message.Subject == subject)
                    return message;
            }
            return null;
        }

        private static Process Start(string fileName, string arguments)
        {
            return Process.Start(new ProcessStartInfo(fileName, arguments) { UseShellExecute = false, WorkingDirectory = Run });
        }

        private static void WaitForPort(int port)
        {
            // Makes up to 301 connection attempts 100 ms apart, about 30 seconds in all. After the
            // last failure the SocketException is rethrown, which fails the fixture.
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
            // The trailing slash is trimmed first; otherwise GetDirectoryName would return the
            // same folder and the loop would never climb.
            while (!Directory.Exists(Path.Combine(dir, "Zenrotro")))
                dir = Path.GetDirectoryName(dir.TrimEnd('/'));
            return dir;
        }

        public void Dispose()
        {
            // Stops the processes in reverse start order. WaitForExit returns only after each
            // process has ended.
            foreach (Process process in new[] { nginx, site, smtp })
            {
                process.Kill();
                process.WaitForExit();
            }
        }
    }

    /// <summary>
    /// Binds the fixture to the "Servers" name the test classes use. Those classes then share one
    /// instance and run one after another.
    /// </summary>
    [CollectionDefinition("Servers")]
    public class ServersCollection : ICollectionFixture<ServersFixture>
    {
    }
}
