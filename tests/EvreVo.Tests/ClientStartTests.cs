using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace EvreVo.Tests
{
    public class ClientStartTests
    {
        /// <summary>
        /// Program.Main starts the service, the main window and the request threads, writes
        /// the log, and on closing stops the threads and the service.
        /// </summary>
        [Fact]
        public void ProgramStartsServiceThreadsAndMainWindow()
        {
            // From stopped request threads, as a process starts: a main window closed before
            // leaves the start flag set, and Main's start would then run no thread.
            Service.StopThreads();
            Service.Stop();
            DataInfoManager.SetQRcode(null);
            long nLog = Service.LogLength();
            Thread ui = new Thread(() => typeof(MainForm).Assembly.GetType("EvreVo.Program")
                .GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null));
            ui.Start();

            MainForm form = null;
            Service.WaitFor(() => (form = Application.OpenForms.OfType<MainForm>().FirstOrDefault()) != null, 60000);
            Service.WaitFor(Service.IsUp, 60000);
            // The status thread's reply from the service.
            Service.WaitFor(() => DataInfoManager.GetQRcode() != null);
            Assert.True(form.Visible);
            Assert.Contains("主界面启动", Service.LogSince(nLog));

            form.Invoke(new Action(form.Close));
            Assert.True(ui.Join(30000));
            Service.WaitFor(() => !Service.IsUp());
        }
    }
}
