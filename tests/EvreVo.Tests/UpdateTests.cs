using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace EvreVo.Tests
{
    public class UpdateTests
    {
        private const string Old = "V1.2.3_Build_230415";
        private const string New = "V1.2.4_Build_230601";

        /// <summary>
        /// Check from the main window, download with the percent moving, success back to
        /// the tip page, update: the service restarts onto the new version and the window shows it.
        /// </summary>
        [Fact]
        public void CheckDownloadAndUpdate()
        {
            string store = Service.NewFolder();
            Service.Restart("storpath=" + store, "version=" + Old, "latest=" + New);
            Service.StartThreads();
            MainForm main = new MainForm();
            main.Show();
            Service.Click(main, "Updatebutton");
            UpDateForm update = Application.OpenForms.OfType<UpDateForm>().Single();
            Assert.IsType<BeforeDownLoadForm>(Service.Page(update));
            Assert.Equal("1.2.4 (2023.06.01)", Service.Find<Label>(update, "NewVersionlabel").Text);
            Assert.NotEqual("", DataInfoManager.IniReadValue("Param", "CheckTime"));

            Service.Click(update, "Downloadbutton");
            Label progress = Service.Find<Label>(main, "Progresslabel");
            Service.WaitFor(() => progress.Text.StartsWith("下载进度：") && progress.Text != "下载进度：0%" && progress.Text != "下载进度：100%");
            Service.WaitFor(() => Service.Page(update) is UpdateTipForm);
            Assert.Equal("新版程序下载成功", DataInfoManager.notifytips);
            Assert.True(File.Exists(Path.Combine(store, "update", New + ".pkg")));

            Service.Click(update, "Updatebutton");
            Assert.True(update.IsDisposed);
            Assert.False(DataInfoManager.showupdateForm);
            Service.WaitFor(() => Service.Find<Label>(main, "Versionlabel").Text == "当前版本：" + New);
            main.Close();
            Service.WaitFor(() => !Service.IsUp());
            Directory.Delete(store, true);
        }

        /// <summary>
        /// No newer version opens the tip page; one already downloaded is offered for update.
        /// </summary>
        [Fact]
        public void UpToDateOrDownloadedOpensTheTipPage()
        {
            string store = Service.NewFolder();
            Service.Restart("storpath=" + store, "version=" + New, "latest=" + New);
            MainForm main = new MainForm();
            main.Show();
            Service.Click(main, "Updatebutton");
            UpDateForm update = Application.OpenForms.OfType<UpDateForm>().Single();
            Assert.IsType<UpdateTipForm>(Service.Page(update));
            Assert.Equal("当前已是最新版本", Service.Find<Label>(update, "Tiplabel").Text);
            // The button again shows the same window rather than a second one.
            Service.Click(main, "Updatebutton");
            Assert.Single(Application.OpenForms.OfType<UpDateForm>());
            update.Close();

            Service.Restart("storpath=" + store, "version=" + Old, "latest=" + New);
            Directory.CreateDirectory(Path.Combine(store, "update"));
            File.WriteAllText(Path.Combine(store, "update", New + ".pkg"), "package");
            Service.Click(main, "Updatebutton");
            update = Application.OpenForms.OfType<UpDateForm>().Single();
            Assert.IsType<UpdateTipForm>(Service.Page(update));
            Assert.Equal("新版本 1.2.4 已下载完成，是否立即更新？", Service.Find<Label>(update, "Tiplabel").Text);
            update.Close();
            main.Close();
            Service.WaitFor(() => !Service.IsUp());
            Directory.Delete(store, true);
        }

        /// <summary>
        /// Each failure reason gets its page, and "try again" downloads anew.
        /// </summary>
        [Fact]
        public void FailuresShowTheirReasonAndTryAgain()
        {
            string store = Service.NewFolder();
            Service.Restart("storpath=" + store, "version=" + Old, "latest=" + New, "pkgsize=999999999999999");
            DataInfoManager.m_NewversionInfo = WebRequestAPP.HttpUtility.GetNewVersion();
            UpDateForm update = new UpDateForm(2, false);
            update.Show();
            Service.Click(update, "Downloadbutton");
            Service.WaitFor(() => Service.Page(update) is DLFaildForm);
            Assert.Equal("下载失败：下载地址容量不足", Service.Find<Label>(update, "Faildlabel").Text);

            Process.Start("chmod", "555 " + store).WaitForExit();
            Service.Click(update, "TryAgainbutton");
            Service.WaitFor(() => Service.Page(update) is DLFaildForm && Service.Find<Label>(update, "Faildlabel").Text == "下载失败：下载地址为只读，无法写入");
            Process.Start("chmod", "755 " + store).WaitForExit();

            Service.Stop();
            Service.Click(update, "TryAgainbutton");
            Service.WaitFor(() => Service.Page(update) is DLFaildForm && Service.Find<Label>(update, "Faildlabel").Text == "下载失败：服务程序异常");

            // The service stops while the package comes in.
            Service.Restart("storpath=" + store, "version=" + Old, "latest=" + New);
            Service.Click(update, "TryAgainbutton");
            Service.WaitFor(() => DataInfoManager.m_dlstatus == DOWNLOAD_ERR_CODE.DOWNLOAD_MID);
            Service.Stop();
            Service.WaitFor(() => Service.Page(update) is DLFaildForm && Service.Find<Label>(update, "Faildlabel").Text == "下载失败：服务程序异常");

            Service.Restart("storpath=" + store, "version=" + Old, "latest=" + New);
            Service.Click(update, "TryAgainbutton");
            Service.WaitFor(() => Service.Page(update) is UpdateTipForm);
            update.Close();
            Directory.Delete(store, true);
        }

        /// <summary>
        /// Closing during a download asks first; cancelling keeps the window.
        /// </summary>
        [Fact]
        public void ClosingDuringDownloadAsksFirst()
        {
            string store = Service.NewFolder();
            Service.Restart("storpath=" + store, "version=" + Old, "latest=" + New);
            DataInfoManager.m_NewversionInfo = WebRequestAPP.HttpUtility.GetNewVersion();
            UpDateForm update = new UpDateForm(2, false);
            update.Show();
            Service.Click(update, "Downloadbutton");
            Assert.IsType<DownLoadTipForm>(Service.Page(update));

            string answer = "Cancel";
            Timer answerer = new Timer { Interval = 300 };
            answerer.Tick += delegate
            {
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal);
                if (box != null)
                {
                    box.Controls.OfType<Button>().Single(b => b.Text == answer).PerformClick();
                }
            };
            answerer.Start();
            update.Close();
            Assert.False(update.IsDisposed);
            answer = "OK";
            update.Close();
            answerer.Stop();
            Assert.True(update.IsDisposed);
            Assert.False(DataInfoManager.showupdateForm);
            Directory.Delete(store, true);
        }
    }
}
