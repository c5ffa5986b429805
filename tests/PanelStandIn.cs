using System;
using System.Diagnostics;
using System.IO;

namespace FTPContentDistributor.Tests
{
    /// <summary>
    /// Runs stubs/panel/panel.py, the stand-in display, on a loopback address until disposed.
    /// </summary>
    public sealed class PanelStandIn : IDisposable
    {
        public const string User = "admin";

        public const string Password = "secret";

        private readonly Process process;

        /// <summary>
        /// The extra text is appended to the script's command line as it stands.
        /// </summary>
        public PanelStandIn(string host, string model, int ftpPort = 21, string extra = "")
        {
            this.Host = host;
            // Each instance gets its own temp folder, so several panels never share files.
            this.FtpFolder = Path.Combine(Path.GetTempPath(), "fcd-panel-" + Guid.NewGuid().ToString("N"));
            string script = FindUp(Path.Combine("stubs", "panel", "panel.py"));
            this.process = Process.Start(new ProcessStartInfo("/usr/bin/python3",
                string.Format("{0} --host {1} --ftp-port {2} --ftp-dir {3} --user {4} --password {5} --model {6} --firmware 1.02.03.40 {7}",
                    script, host, ftpPort, this.FtpFolder, User, Password, model, extra))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            });
            // This blocks until the script's first output line. Anything but "ready" throws,
            // including null when the script exits early.
            if (this.process.StandardOutput.ReadLine() != "ready")
            {
                throw new InvalidOperationException("The panel stand-in did not start on " + host);
            }
        }

        public string Host { get; }

        public string FtpFolder { get; }

        private static string FindUp(string relative)
        {
            // The search walks up from the test binaries, so it finds the script at any
            // build-output depth.
            for (DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); dir != null; dir = dir.Parent)
            {
                string path = Path.Combine(dir.FullName, relative);
                if (File.Exists(path))
                {
                    return path;
                }
            }
            throw new FileNotFoundException(relative);
        }

        public void Dispose()
        {
            // Kill throws on a process that has already exited. WaitForExit ensures the process is
            // gone before Dispose returns.
            if (!this.process.HasExited)
            {
                this.process.Kill();
            }
            this.process.WaitForExit();
        }
    }
}
