using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace EvreVo
{
    /// <summary>
    /// Starts the local storage service, server_recv.exe beside the client.
    /// </summary>
    public class ManagerServer
    {
        public static void StartServer()
        {
            string strServerPath = Path.Combine(Application.StartupPath, "server_recv.exe");
            try
            {
                if (File.Exists(strServerPath) && Process.GetProcessesByName("server_recv").Length == 0)
                {
                    Process.Start(strServerPath);
                    RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, "启动服务 " + strServerPath, false, "business");
                }
            }
            catch (Exception ex)
            {
                RuntimeLog.WriteLine(RuntimeLog.LogType.Exception, ex.ToString(), false, "business");
            }
        }
    }
}
