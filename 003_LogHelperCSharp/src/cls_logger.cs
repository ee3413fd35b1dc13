using System;
using System.IO;
using CommonHelperCSharp;

namespace LogHelperCSharp
{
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
        /// Created together with the instance on first access, so Instance must be read before
        /// WriteLog; a direct call would lock on null and the exception is swallowed.
        /// </summary>
        private static object m_logLock;

        private static Logger m_instance;
        private Logger()
        {
        }
        public static Logger Instance
        {
            get
            {
                if (m_instance == null)
                {
                    m_instance = new Logger();
                    m_logLock = new object();
                }
                return m_instance;
            }
        }
        private static string m_logFileName;
        public void SetModuleName(string _moduleName)
        {
            if (m_instance == null)
                return;

            // Until this runs, m_logFileName is null and every WriteLog fails silently inside its
            // catch.
            m_logFileName = PathHelper.GetCADCfgLogPath() + "\\" + _moduleName + ".log";
        }
        public void WriteLog(string _logContent, LogType _logType = LogType.Information)
        {
            try
            {
                // The date is computed but not written; each line carries only the time, e.g.
                // "14:05:09: Error: text".
                var date = DateTime.Now.ToString("yyyy-MM-dd");
                var time = DateTime.Now.ToString("HH:mm:ss");

                //真正写入文件之前没必要加锁
                string[] arrWrite = new string[1] { String.Format("{0}: {1}: {2}", time, _logType.ToString(), _logContent) };
                // The lock covers only the append, so concurrent callers do not interleave partial
                // lines in the same file.
                lock (m_logLock)
                {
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
            logMsg += "Exception: " + tp_Exception.Name + Environment.NewLine;
            logMsg += "               Message: " + exception.Message + Environment.NewLine;
            logMsg += "               Source: " + exception.Source + Environment.NewLine;
            logMsg += "               StackTrace: " + exception.StackTrace + Environment.NewLine;

            // A multi-line message is appended as one entry, so only its first line carries the
            // time stamp and level.
            WriteLog(logMsg, LogType.Error);
        }
    }
}
