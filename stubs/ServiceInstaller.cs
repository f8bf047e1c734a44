/*
 * STAND-IN for the Windows service manager.
 *
 * InstallAndStart records the service as Windows does, under
 * HKLM\SYSTEM\CurrentControlSet\Services\NAME (DisplayName, ImagePath), and starts it
 * under mono-service with a lock file in the temp folder; Uninstall stops it with
 * SIGTERM, so that OnStop runs, and removes the record. Either throws where Windows
 * would refuse: installed already, not installed, start failed.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Microsoft.Win32;

namespace TorraVex
{
    public static class ServiceInstaller
    {
        private const string ServicesKey = @"SYSTEM\CurrentControlSet\Services";

        private static string LockFile(string name)
        {
            return Path.Combine(Path.GetTempPath(), name + ".lock");
        }

        public static void InstallAndStart(string name, string displayName, string path)
        {
            using (var services = Registry.LocalMachine.CreateSubKey(ServicesKey))
            {
                using (var existing = services.OpenSubKey(name))
                    if (existing != null)
                        throw new InvalidOperationException("The service is installed already: " + name);

                using (var key = services.CreateSubKey(name))
                {
                    key.SetValue("DisplayName", displayName);
                    key.SetValue("ImagePath", path);
                }
            }

            var lockFile = LockFile(name);
            File.Delete(lockFile);
            var start = new ProcessStartInfo("mono-service",
                string.Format("-l:\"{0}\" -d:\"{1}\" -n:{2} \"{3}\"", lockFile, Path.GetDirectoryName(path), name, path));
            start.UseShellExecute = false;
            using (var host = Process.Start(start))
            {
                host.WaitForExit();
                if (host.ExitCode != 0)
                    throw new InvalidOperationException("The service did not start: " + name);
            }

            for (int i = 0; i < 100 && ServicePid(name) == 0; i++)
                Thread.Sleep(100);
            if (ServicePid(name) == 0)
                throw new InvalidOperationException("The service did not start: " + name);
        }

        public static void Uninstall(string name)
        {
            using (var services = Registry.LocalMachine.CreateSubKey(ServicesKey))
            {
                using (var existing = services.OpenSubKey(name))
                    if (existing == null)
                        throw new InvalidOperationException("The service is not installed: " + name);

                var pid = ServicePid(name);
                if (pid != 0)
                {
                    using (var kill = Process.Start("kill", "-TERM " + pid))
                        kill.WaitForExit();
                    for (int i = 0; i < 100 && IsRunning(pid); i++)
                        Thread.Sleep(100);
                }
                File.Delete(LockFile(name));
                services.DeleteSubKeyTree(name);
            }
        }

        /// <summary>
        /// The process id that mono-service wrote in the lock file, 0 when none runs.
        /// </summary>
        private static int ServicePid(string name)
        {
            try
            {
                int pid;
                if (int.TryParse(File.ReadAllText(LockFile(name)).Trim(), out pid) && IsRunning(pid))
                    return pid;
            }
            catch (IOException)
            {
            }
            return 0;
        }

        private static bool IsRunning(int pid)
        {
            try
            {
                return !Process.GetProcessById(pid).HasExited;
            }
            catch (ArgumentException)
            {
                return false;
            }
        }
    }
}
