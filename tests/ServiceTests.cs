/*
 * Runs the service executable under mono as separate processes and checks exit codes and Hdet.log
 * in the bin folder. Install must start the service and uninstall must log OnStop, "Driver command
 * 2" and Stopped in that order; each repeated command must exit with 1.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Tests
{
    public class ServiceTests
    {
        private static readonly string BinDir = AppDomain.CurrentDomain.BaseDirectory;
        private static readonly string Log = Path.Combine(BinDir, "Hdet.log");

        /// <summary>
        /// Waits for the process to end; standard error is redirected so a caller can read it.
        /// </summary>
        private static Process Start(string file, string args)
        {
            var p = Process.Start(new ProcessStartInfo(file, args)
                { UseShellExecute = false, RedirectStandardError = true, WorkingDirectory = BinDir });
            p.WaitForExit();
            return p;
        }

        private static string ReadLog()
        {
            return File.Exists(Log) ? File.ReadAllText(Log) : "";
        }

        private static int TorraVex(string command)
        {
            return Start("mono", "TorraVex.exe " + command).ExitCode;
        }

        [Fact]
        public void InstallStartsTheService_UninstallStopsIt_RepeatsAreRefused()
        {
            // Uninstalls any leftover service, ignoring the result, and deletes the log so only
            // this run is checked.
            TorraVex("uninstall");
            File.Delete(Log);

            Assert.Equal(0, TorraVex("install"));
            // Waits up to 100 × 100 ms = 10 s for "Started".
            for (int i = 0; i < 100 && !ReadLog().Contains("Started"); i++)
                System.Threading.Thread.Sleep(100);
            Assert.Contains("OnStart", File.ReadAllText(Log));
            Assert.Contains("Started", File.ReadAllText(Log));
            Assert.Equal(1, TorraVex("install"));

            Assert.Equal(0, TorraVex("uninstall"));
            var log = File.ReadAllText(Log);
            var stop = log.IndexOf("OnStop");
            Assert.True(stop > 0, log);
            Assert.True(log.IndexOf("Driver command 2") > stop, log);
            Assert.True(log.IndexOf("Stopped") > log.IndexOf("Driver command 2"), log);
            Assert.Equal(1, TorraVex("uninstall"));
        }

        [Fact]
        public void WithoutServiceHost_MonoSaysToUseMonoService()
        {
            // Run with no command, the executable names mono-service on its error output.
            Assert.Contains("mono-service", Start("mono", "TorraVex.exe").StandardError.ReadToEnd());
        }
    }
}
