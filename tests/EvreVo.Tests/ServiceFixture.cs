using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: AssemblyFixture(typeof(EvreVo.Tests.ServiceFixture))]

namespace EvreVo.Tests
{
    /// <summary>
    /// When the run ends: stops the request threads and the service the tests started, as the
    /// client does, and removes the certificate the service made for this run's port.
    /// </summary>
    public sealed class ServiceFixture : IDisposable
    {
        public void Dispose()
        {
            Service.StopThreads();
            Service.Stop();
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ".mono", "httplistener");
            if (Directory.Exists(folder))
            {
                File.Delete(Path.Combine(folder, Service.Port + ".cer"));
                File.Delete(Path.Combine(folder, Service.Port + ".pvk"));
            }
        }
    }

    /// <summary>
    /// The local storage service stand-in beside the programs (the test folder), on a free port,
    /// started the way the client starts it; and what the tests need to drive the windows.
    /// </summary>
    public static class Service
    {
        public static readonly string Dir = Application.StartupPath;
        public static readonly string LogFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log", "business.log");
        public static readonly int Port;

        static Service()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            File.WriteAllText(Path.Combine(Dir, "portCfg.txt"), "{\"Listen\": 80, \"ListenSecure\": " + Port + "}");
            File.Delete(Path.Combine(Dir, "server_state.ini"));
            RuntimeLog.Enable(true);
            DataInfoManager.DataInit();
        }

        public static bool IsUp()
        {
            try
            {
                using (TcpClient client = new TcpClient())
                {
                    client.Connect(IPAddress.Loopback, Port);
                    return true;
                }
            }
            catch (SocketException)
            {
                return false;
            }
        }

        /// <summary>
        /// Starts the service through ManagerServer unless it runs, and points the client at it.
        /// </summary>
        public static void EnsureRunning()
        {
            if (!IsUp())
            {
                ManagerServer.StartServer();
                WaitFor(IsUp, 60000);
            }
            RequestManager.RequestInit();
        }

        /// <summary>
        /// Stops the service and starts it again from this state ("key=value" lines).
        /// </summary>
        public static void Restart(params string[] state)
        {
            Stop();
            File.WriteAllLines(Path.Combine(Dir, "server_state.ini"), state);
            EnsureRunning();
        }

        public static void Stop()
        {
            if (IsUp())
            {
                Ask("exit_server");
                WaitFor(() => !IsUp());
            }
        }

        /// <summary>
        /// The service's reply to an action, asked without the client's code.
        /// </summary>
        public static string Ask(string action)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create("https://127.0.0.1:" + Port + "/rest/1.1/native?access_token=test&action=" + action);
            request.ServerCertificateValidationCallback = delegate { return true; };
            using (WebResponse response = request.GetResponse())
            {
                return new StreamReader(response.GetResponseStream()).ReadToEnd();
            }
        }

        /// <summary>
        /// Request threads started afresh, as the main window starts them.
        /// </summary>
        public static void StartThreads()
        {
            StopThreads();
            RequestManager.RequestInit();
            RequestManager.Requeststart();
        }

        /// <summary>
        /// Request threads stopped, and the manage thread of the last start ended, so that only
        /// one ever runs and nothing changes the thread lists while it stops them. A request
        /// thread that only begins after the stop clears it, so the stop is set again while the
        /// manage thread runs.
        /// </summary>
        public static void StopThreads()
        {
            ThreadManager.Dispose();
            Thread manage = (Thread)typeof(ThreadManager).GetField("m_ManageThread", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            if ((manage.ThreadState & ThreadState.Unstarted) == 0)
            {
                DateTime end = DateTime.Now.AddMilliseconds(30000);
                while (!manage.Join(100) && DateTime.Now < end)
                {
                    ThreadManager.ThreadForceStop();
                }
                Assert.True(manage.Join(0), "the manage thread did not end");
            }
        }

        /// <summary>
        /// Waits for the condition while the windows of this thread go on working.
        /// </summary>
        public static void WaitFor(Func<bool> condition, int nTimeout = 30000)
        {
            DateTime end = DateTime.Now.AddMilliseconds(nTimeout);
            while (!condition() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            Assert.True(condition(), "timed out");
        }

        public static string LogSince(long nFrom)
        {
            using (FileStream fs = new FileStream(LogFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                fs.Position = Math.Min(nFrom, fs.Length);
                return new StreamReader(fs).ReadToEnd();
            }
        }

        public static long LogLength()
        {
            return File.Exists(LogFile) ? new FileInfo(LogFile).Length : 0;
        }

        public static string NewFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "evrevo-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// How the service writes a path in its replies.
        /// </summary>
        public static string Win(string path)
        {
            return path.Replace('/', '\\');
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        public static void Click(Control parent, string name)
        {
            Find<Button>(parent, name).PerformClick();
        }

        public static Control Page(UpDateForm form)
        {
            return Find<Panel>(form, "Updatepanel").Controls.Cast<Control>().Single();
        }
    }
}
