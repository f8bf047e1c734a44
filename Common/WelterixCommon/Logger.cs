/*
 * Appends each message as a timestamped line to a log file next to the assembly. One static lock
 * keeps writers from overlapping, and any failure is swallowed, so Log never throws to its caller.
 */
using System;
using System.IO;

namespace WelterixCommon
{
    /// <summary>
    /// Appends dated lines to Hdet.log beside this assembly.
    /// </summary>
    public static class Logger
    {
        private static readonly object _lock = new object();

        private static string LogFile
        {
            get { return Path.Combine(Path.GetDirectoryName(typeof(Logger).Assembly.Location), "Hdet.log"); }
        }

        public static void Log(string message)
        {
            try
            {
                lock (_lock)
                    File.AppendAllText(LogFile, string.Format("{0:yyyy-MM-dd HH:mm:ss} {1}{2}", DateTime.Now, message, Environment.NewLine));
            }
            catch
            {
            }
        }
    }
}
