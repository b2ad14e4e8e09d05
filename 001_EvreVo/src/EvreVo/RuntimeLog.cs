using System;
using System.IO;

namespace EvreVo
{
    /// <summary>
    /// Writes log lines to Log\&lt;name&gt;.log beside the program, only while enabled.
    /// </summary>
    public class RuntimeLog
    {
        public enum LogType
        {
            Normal,
            Exception,
        }

        private static bool m_bEnable = false;
        private static readonly object m_lock = new object();

        public static void Enable(bool bEnable)
        {
            m_bEnable = bEnable;
        }

        /// <summary>
        /// bConsole also prints the line on the console.
        /// </summary>
        public static void WriteLine(LogType type, string strMsg, bool bConsole = false, string strName = "business")
        {
            if (!m_bEnable)
            {
                return;
            }
            string strLine = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " [" + type + "] " + strMsg;
            if (bConsole)
            {
                Console.WriteLine(strLine);
            }
            try
            {
                string strDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");
                lock (m_lock)
                {
                    Directory.CreateDirectory(strDir);
                    File.AppendAllText(Path.Combine(strDir, strName + ".log"), strLine + Environment.NewLine);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
