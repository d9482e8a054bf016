using System;
using System.IO;


namespace SelviNex.M3ServicesCmd
{
	/**---------------------------------------------------------------------------
	/// <summary>	Implements a diagnostics log text file. </summary>
    /// <remarks>	Exceptions are suppressed. Failure to write a log file entry will not cause an application error. </remarks>
	---------------------------------------------------------------------------**/
    public class AppLog
    {
		/**---------------------------------------------------------------------------
		/// <summary>	Values that represent EType. </summary>
		---------------------------------------------------------------------------**/
		public enum EType
        {
            /// <summary>	An enum constant representing the error option. </summary>
            Error = 1,
            /// <summary>	An enum constant representing the summary option. </summary>
            Summary,
            /// <summary>	An enum constant representing the warning option. </summary>
            Warning,
            /// <summary>	An enum constant representing the all option. </summary>
            All = 9
        }


        /// <summary>	A static member to prevent writes from pre-empting each other. </summary>
        static Object _sync = new Object();


        /// <summary>	The log debug level. </summary>
        internal static AppLog.EType LogDebugLevel = EType.Error;
        /// <summary>	The enabled. </summary>
        internal static bool Enabled = true;
        /// <summary>	Pathname of the log directory. </summary>
        internal static string LogDirectory = "C:";
        /// <summary>	Filename of the log. </summary>
        internal static string LogName = DateTime.Now.ToString("'M3_'yyyyMMdd") + ".log";

		/**---------------------------------------------------------------------------
		/// <summary>	Writes an empty message to the AppLog to separate events. </summary>
		---------------------------------------------------------------------------**/
        internal static void WriteEmpty()
        {
            // The lock is per process only; other processes appending to the same file are held
            // off by the exclusive share mode in WriteLine instead.
            lock (_sync)
            {
                if (Enabled)
                {
                    // WriteLine appends its own line break, so this leaves two line breaks in the
                    // file to separate events.
                    WriteLine("\n");
                }
            }
        }


		/**---------------------------------------------------------------------------
		/// <summary>	Writes a message to the AppLog. </summary>
		/// <param name="entryType">	Type of the entry. </param>
		/// <param name="aMsg">   	A message. </param>
		/// <param name="aSubName">	Name of a subroutine. </param>
		---------------------------------------------------------------------------**/
        internal static void WriteEntry(EType entryType, string aMsg, string aSubName)
        {
            string LogEntry = null;

            lock (_sync)
            {
                // Lower enum values are more severe, so an entry is written when its value is at
                // or below LogDebugLevel. With the default Error only errors are written; All (9)
                // writes every type.
                if (Enabled && LogDebugLevel >= entryType)
                {
                    if (string.IsNullOrEmpty(aSubName))
                    {
                        // The time is built into the format string, and the message fills
                        // placeholder {0}.
                        LogEntry = string.Format(DateTime.Now.ToString("HH:mm:ss") + ": {0}", aMsg);
                    }
                    else
                    {
                        LogEntry = string.Format(DateTime.Now.ToString("HH:mm:ss") + ": {0} ({1})", aMsg, aSubName);
                    }
                    WriteLine(LogEntry);
                }
            }
        }


		/**---------------------------------------------------------------------------
		/// <summary>	Writes a line. </summary>
		/// <param name="logMsg">	Message describing the log. </param>
		---------------------------------------------------------------------------**/
		private static void WriteLine(string logMsg)
        {
            string logPath = null;
            FileStream fs = null;
            StreamWriter writer = null;

            // LogName is fixed once at type initialisation, so a process running past midnight
            // keeps writing to the file named for the day it started.
            logPath = Path.Combine(LogDirectory, LogName);
            try
            {
                // FileShare.None makes a concurrent open by another process fail; that entry is
                // then dropped by the empty catch.
                fs = new FileStream(logPath, FileMode.Append, FileAccess.Write, FileShare.None);
                writer = new StreamWriter(fs);
                writer.WriteLine(logMsg);
            }
            catch
            {
                // Any failure to open or write is swallowed so that logging can never fail the
                // application.
                ;
            }
            finally
            {
                // Closing the writer also closes the underlying stream; the second close is
                // harmless.
                if (writer != null)
                    writer.Close();
                if (fs != null)
                    fs.Close();
            }
            return;
        }
    }
}
