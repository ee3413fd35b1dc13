/*
 * Appends timestamped, typed lines to one log file through a single shared Logger reached via
 * Instance. SetModuleName must run first, because it builds the file path that WriteLog appends
 * to. WriteException turns an exception into a multi-line Error entry and hands it to WriteLog.
 * Writes are serialized on a static lock, and any failure while writing is swallowed.
 */
using System;
using System.IO;
using CommonHelperCSharp;

namespace LogHelperCSharp
{
    /// <summary>
    /// Each value's name is written as-is into the log line by WriteLog.
    /// </summary>
    public enum LogType
    {
        All,
        Information,    // normal
        Debug,          // for debug
        Success,        // success
        Failure,        // business failure
        Warning,        // warning
        Error           // exception catched
    };
    public class Logger
    {
        /// <summary>
        /// Created once with the class, so every caller locks on the same object.
        /// </summary>
        private static object m_logLock = new object();

        private static Logger m_instance;
        private Logger()
        {
        }
        /// <summary>
        /// Creates the instance on first access; the private constructor leaves this getter as the
        /// only way to obtain one.
        /// </summary>
        public static Logger Instance
        {
            get
            {
                if (m_instance == null)
                {
                    m_instance = new Logger();
                }
                return m_instance;
            }
        }
        private static string m_logFileName;
        public void SetModuleName(string _moduleName)
        {
            if (m_instance == null)
                return;

            // The path is held in a static field, so a later call sends all following writes to
            // the new file; module "Import" gives the log directory plus "\Import.log".
            m_logFileName = PathHelper.GetCADCfgLogPath() + "\\" + _moduleName + ".log";
        }
        public void WriteLog(string _logContent, LogType _logType = LogType.Information)
        {
            try
            {
                // Each line carries the date and time, e.g. "2024-05-01 14:05:09: Error: text".
                var date = DateTime.Now.ToString("yyyy-MM-dd");
                var time = DateTime.Now.ToString("HH:mm:ss");

                //真正写入文件之前没必要加锁
                string[] arrWrite = new string[1] { String.Format("{0} {1}: {2}: {3}", date, time, _logType.ToString(), _logContent) };
                lock (m_logLock)
                {
                    // Without a prior SetModuleName the path is null, the append throws, and the
                    // catch drops the line without any notice.
                    File.AppendAllLines(m_logFileName, arrWrite);
                }
            }
            catch (Exception)
            {
            }
        }
        
        /// <summary>
        /// 详细日志
        /// </summary>
        /// <param name="exception">异常</param>
        /// <param name="excpText">异常原因</param>
        public void WriteException(Exception exception, string excpText = null)
        {
            if (exception == null)
                return;
            Type tp_Exception = exception.GetType();
            string logMsg = string.Empty;
            if (!string.IsNullOrEmpty(excpText))
            {
                logMsg += excpText + Environment.NewLine;
            }
            // Message, source and stack trace follow on indented lines, so one entry spans several
            // lines in the file.
            logMsg += "Exception: " + tp_Exception.Name + Environment.NewLine;
            logMsg += "               Message: " + exception.Message + Environment.NewLine;
            logMsg += "               Source: " + exception.Source + Environment.NewLine;
            logMsg += "               StackTrace: " + exception.StackTrace + Environment.NewLine;

            WriteLog(logMsg, LogType.Error);
        }
    }
}
