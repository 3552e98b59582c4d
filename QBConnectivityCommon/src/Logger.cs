/*
 * Keeps a single diagnostic text log in the process's working directory, shared by all callers
 * through static state. On first use the static constructor fixes both file paths and calls
 * InitializeLogFile, which copies any existing log to the backup path and starts a fresh file with
 * a header line. Each Log call then opens the file, appends one UTC-stamped line and closes it
 * again, while ClearLog empties the file and re-runs the same initialization. File errors are
 * swallowed, so logging never throws to the caller.
 */
using System;
using System.IO;

namespace QBConnectivity_Common
{
	/// -------------------------------------------
	/// Implements debug log file functions.
	/// -------------------------------------------
	public class Logger
	{
        /// <summary>
        /// Placeholder 0 takes the caller's message and 1 the exception text, with a blank line
        /// after them.
        /// </summary>
        private const string k_LogEntryFormatWithException = "{0}\r\n{1}\r\n\r\n";
        private static string logFileName;
        private static string oldLogFileName;
		/// <summary>
		/// Shared by every method, but each writer is opened and closed within a single call and
		/// never held between calls.
		/// </summary>
		private static StreamWriter SW;

		static Logger()
		{
			// Log to local directory
			logFileName = Directory.GetCurrentDirectory() + "\\QBConnectivityLog.txt";
			oldLogFileName = Directory.GetCurrentDirectory() + "\\QBConnectivityLog.old.txt";
			SW = null;
			// The paths must already be set here, because initialization reads both of them.
			InitializeLogFile();
		}
		/// -------------------------------------------
		/// GetLogFilePath, This property returns the 
		/// physical path to the log file location.
		/// -------------------------------------------
		public static string GetLogFilePath()
		{
			return logFileName;
		}
		/// -------------------------------------------
		/// GetOldLogFilePath, This property returns the 
		/// physical path to the old log file location.
		/// -------------------------------------------
		public static string GetOldLogFilePath()
		{
			return oldLogFileName;
		}
		/// -------------------------------------------
		/// Log, This method writes a message into the
		/// debug logfile.
		/// -------------------------------------------
		public static void Log(string logMsg)
		{
			try
			{
				// Reopening the file on every call costs more but leaves no handle held between
				// entries.
				using (SW = File.AppendText(logFileName))
				{
					SW.WriteLine(now() + logMsg);
				}
			}
			catch (Exception ex)
			{
				// Only a failure whose message contains this text triggers recreating the file;
				// any other failure is ignored.
				if (ex.Message.IndexOf("Could not find file") >= 0)
				{
					try 
					{
						using (StreamWriter newSW = File.CreateText(logFileName))
						{
							newSW.WriteLine("QBConectivityTool Log");
							newSW.WriteLine("------------------");
						}
						InitializeLogFile();
					} catch {} 
				}
			}
		}
        /// -------------------------------------------
        /// Log, This method writes a message into the
        /// log file with the exception stack trace.
        /// -------------------------------------------
        public static void Log(string logMsg, Exception ex)
        {
            // Only the first line of the combined entry gets the timestamp prefix that Log adds,
            // so the exception lines follow unprefixed.
            Log(string.Format(k_LogEntryFormatWithException, logMsg, ex.ToString()));
        }

        /// ---------------------------------------
		/// ClearLog, This method empties the
		/// log file and starts a new one.
		/// ---------------------------------------
		public static void ClearLog()
		{
			try
			{
				// Truncating by recreating the file is done only when it already exists;
				// initialization below creates it otherwise.
				if (File.Exists(logFileName))
				{
					SW = File.CreateText(logFileName);
					SW.Close();
				}
				InitializeLogFile();
			}
			catch(Exception)
			{
			}
		}
		/// -------------------------------------------
		/// InitializeLogFile, This method copy the 
		/// current log into the old log and starts
		/// a new one
		/// -------------------------------------------
		private static void InitializeLogFile()
		{
			try
			{
				if(File.Exists(logFileName) )
				{
					// Overwrite is true, so only the most recent previous log is kept as the
					// backup.
					File.Copy(logFileName, oldLogFileName, true);
				}
                using (SW = File.CreateText(logFileName))
                {
                    SW.WriteLine("\r\n\r\nLog file initialized at " + nowLong() );
                }
			}
			catch {}
		}

		/// -------------------------------------------
		/// now, returns a log string timestamp.
		/// -------------------------------------------
		private static string now()
		{	// returns YYYYMMDD.HH:MM:SS UTC
			string y = null, m = null, d = null, h = null, min = null, s = null, stampTime = null;
			DateTime now = System.DateTime.Now.ToUniversalTime();

			// -----------------------------
			// the date as YYYYMMDD
			y = now.Year.ToString();
			m = now.Month.ToString();
			// Pads one-digit parts to two, for example month 3 becomes "03", so stamps keep a
			// fixed width.
			if (m.Length < 2) {m = "0" + m; }
			d = now.Day.ToString();
			if (d.Length < 2) {d = "0" + d; }
			// -----------------------------
			// the time in UTC as HH:MM:SS
			h = now.Hour.ToString();
			if (h.Length < 2) {h = "0" + h; }
			min = now.Minute.ToString();
			if (min.Length < 2) {min = "0" + min; }
			s = now.Second.ToString();
			if (s.Length < 2) {s = "0" + s; }
			// -----------------------------
			// formulate the output string
			stampTime = y + m + d + ".";
			// The trailing tab separates the stamp from the message that Log appends after it.
			stampTime += h + ":" + min + ":" + s + " UTC\t";

			return stampTime;  //"YYYYMMDD.HH:MM:SS UTC"
		}
		/// -------------------------------------------
		/// nowLong, returns a long log string timestamp.
		/// -------------------------------------------
		private static string nowLong()
		{	// returns long date - short time UTC
 			DateTime now = System.DateTime.Now.ToUniversalTime();
			// These date and time formats follow the current culture, unlike the fixed format of
			// now().
			return now.ToLongDateString() + " - " + now.ToShortTimeString() + " UTC  ";
		}

	}
}// eof ns QBConnectivity_Common
