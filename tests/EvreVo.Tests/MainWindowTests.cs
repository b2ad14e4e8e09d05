using System.IO;
using System.Windows.Forms;
using Xunit;

namespace EvreVo.Tests
{
    public class MainWindowTests
    {
        /// <summary>
        /// Registration status, version, storage path and network state come from the
        /// service and show in the main window.
        /// </summary>
        [Fact]
        public void ShowsWhatTheServiceReports()
        {
            string store = Service.NewFolder();
            Service.Restart("storpath=" + store, "version=V2.0.1_Build_240102", "registered=1");
            Service.StartThreads();
            string online = Service.Ask("get_inet_state").Contains("\"online\": 1") ? "在线" : "离线";
            MainForm form = new MainForm();
            form.Show();
            Service.WaitFor(() => Service.Find<Label>(form, "Versionlabel").Text == "当前版本：V2.0.1_Build_240102"
                && Service.Find<Label>(form, "Storpathlabel").Text == "存储路径：" + Service.Win(store)
                && Service.Find<Label>(form, "Regstatuslabel").Text == "注册状态：已注册"
                && Service.Find<Label>(form, "Netstatuslabel").Text == "网络状态：" + online);
            form.Close();
            Service.WaitFor(() => !Service.IsUp());
            Directory.Delete(store, true);
        }

        /// <summary>
        /// The remote-access checkbox shows the service's state and sets it.
        /// </summary>
        [Fact]
        public void RemoteAccessCheckboxSetsTheServiceState()
        {
            Service.Restart("remote=1");
            Service.StartThreads();
            MainForm form = new MainForm();
            form.Show();
            CheckBox remote = Service.Find<CheckBox>(form, "RemotecheckBox");
            Service.WaitFor(() => remote.Checked);

            typeof(Control).GetMethod("OnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(remote, new object[] { System.EventArgs.Empty });
            Assert.False(remote.Checked);
            Assert.Contains("\"remote_state\": 0", Service.Ask("get_remote_state"));
            Assert.Equal("False", DataInfoManager.IniReadValue("Param", "outside"));
            form.Close();
            Service.WaitFor(() => !Service.IsUp());
        }
    }
}
