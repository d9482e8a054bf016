/*
 * Appends timestamped lines to a single log file, with each write serialized on one shared lock.
 * The static settings (enabled flag, level, directory, file name) are set by the host before
 * logging starts. WriteEntry filters each entry by level and formats it, then WriteLine opens the
 * file in append mode for that one line and closes it again. Any failure to open or write the file
 * is swallowed, so that line is lost.
 */
using System;
using System.IO;
using System.Threading;

namespace SelviNex.M3Services
{
    public class AppLog
    {
        /// <summary>
        /// Numeric order matters: Warning (3) ranks above Summary (2), so a Summary setting drops
        /// warnings.
        /// </summary>
        public enum EType { Error = 1, Summary = 2, Warning = 3, All = 9 };
        /// <summary>
        /// An entry is written when this level is numerically at or above its type; with the
        /// default Error, only Error entries pass.
        /// </summary>
        internal static EType LogDebugLevel = EType.Error;
        internal static bool Enabled = true;
        internal static string LogDirectory = @"C:";
        /// <summary>
        /// Built once at type initialization, so a process running past midnight keeps writing to
        /// the first day's file.
        /// </summary>
        internal static string LogName = DateTime.Now.ToString("'M3_'yyyyMMdd")+".log";
        private static object _sync = new object();

        internal static void WriteEmpty()
        {
            Monitor.Enter(_sync);
            if (Enabled)
            {
                WriteLine("\n");
            }
            Monitor.Exit(_sync);
        }

        internal static void WriteEntry(EType entryType, string aMsg, string aSubName)
        {
            string logMsg = null;

            Monitor.Enter(_sync);
            // Example: with the level set to Summary (2), Error (1) and Summary (2) pass, while
            // Warning (3) and All (9) are skipped.
            if (Enabled && LogDebugLevel.CompareTo(entryType) >= 0)
            {
                if (String.IsNullOrEmpty(aSubName))
                {
                    logMsg = String.Format(DateTime.Now.ToString("HH:mm:ss") + ": {0}", aMsg);
                }
                else
                {
                    logMsg = String.Format(DateTime.Now.ToString("HH:mm:ss") + ": {0} ({1})", aMsg, aSubName);
                }
                WriteLine(logMsg);
            }
            Monitor.Exit(_sync);
        }

        private static void WriteLine(string logMsg)
        {
            string path = null;
            FileStream fs = null;
            StreamWriter wr = null;

            path = Path.Combine(LogDirectory, LogName);

            try
            {
                // FileShare.None makes the open fail while any other handle holds the file; the
                // catch then drops the line.
                fs = new FileStream(path, FileMode.Append, FileAccess.Write, FileShare.None);
                wr = new StreamWriter(fs);
                wr.WriteLine(logMsg);
            }
            catch { }
            finally
            {
                if (wr != null)
                {
                    wr.Close();
                }
                if (fs != null)
                {
                    fs.Close();
                }
            }
        }
    }
}
