using System;
using System.Windows.Forms;
using WebRequestAPP;

namespace EvreVo
{
    /// <summary>
    /// The main window: runs the request threads while open and shows what the service reports.
    /// </summary>
    public partial class MainForm : MainBaseForm
    {
        private UpDateForm m_UpdateForm;
        private bool m_bRemoteRead = false;

        public MainForm()
        {
            InitializeComponent();
            // StartFamily writes startmini=True before it starts the client.
            if (DataInfoManager.IniReadValue("Param", "startmini") == "True")
            {
                this.WindowState = FormWindowState.Minimized;
            }
        }

        private void MainForm_Load(object sender, EventArgs e)
        {
            RequestManager.Requeststart();
            RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, "主界面启动", false, "business");
        }

        private void MainForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            RequestManager.RequestClose();
            HttpUtility.ExitServer();
        }

        private void Refreshtimer_Tick(object sender, EventArgs e)
        {
            Regstatuslabel.Text = "注册状态：" + GetRegstatusText(DataInfoManager.m_Regstatus);
            Netstatuslabel.Text = "网络状态：" + (DataInfoManager.netstatus ? "在线" : "离线");
            QRcodeInfo qrcode = DataInfoManager.GetQRcode();
            Versionlabel.Text = "当前版本：" + (qrcode == null ? "" : qrcode.str_version);
            Storpathlabel.Text = "存储路径：" + DataInfoManager.m_storpath;
            Tipslabel.Text = DataInfoManager.notifytips;
            // The remote state is read once the service has answered.
            if (!m_bRemoteRead && qrcode != null)
            {
                m_bRemoteRead = true;
                RemotecheckBox.Checked = HttpUtility.Getorbwebstatus();
            }
        }

        private static string GetRegstatusText(SYSSTATUS_CODE status)
        {
            switch (status)
            {
                case SYSSTATUS_CODE.OPERATION_NOREG:
                    return "未注册";
                case SYSSTATUS_CODE.OPERATION_REG:
                    return "已注册";
                case SYSSTATUS_CODE.OPERATION_FINISHBIND:
                    return "已绑定";
                default:
                    return status.ToString();
            }
        }

        private void Updatebutton_Click(object sender, EventArgs e)
        {
            if (DataInfoManager.showupdateForm && m_UpdateForm != null)
            {
                m_UpdateForm.Visible = true;
                m_UpdateForm.Activate();
                return;
            }
            DataInfoManager.m_NewversionInfo = HttpUtility.GetNewVersion();
            DataInfoManager.IniWriteValue("Param", "CheckTime", DataInfoManager.GetTimestring());
            Versioninfo info = DataInfoManager.m_NewversionInfo;
            // Step 1 tells that nothing is newer, or offers the package already downloaded; step 2
            // offers the download.
            int step = (info == null || string.IsNullOrEmpty(info.str_version) || info.str_localversion == "1") ? 1 : 2;
            m_UpdateForm = new UpDateForm(step, false);
            m_UpdateForm.BtnUpdateTipsClick += OnUpdateTipsClick;
            m_UpdateForm.BtnNotifyTips += OnNotifyTips;
            m_UpdateForm.BtnUpdateClick += OnUpdateClick;
            m_UpdateForm.FormClosed += delegate { DataInfoManager.showupdateForm = false; };
            DataInfoManager.showupdateForm = true;
            m_UpdateForm.Show();
        }

        private void OnUpdateTipsClick(object sender, EventArgs e)
        {
            Tipslabel.Text = DataInfoManager.notifytips;
        }

        private void OnNotifyTips(int bit, bool status)
        {
            Progresslabel.Text = status ? "下载进度：" + bit + "%" : "下载失败";
        }

        /// <summary>
        /// The service takes up the downloaded version when it restarts.
        /// </summary>
        private void OnUpdateClick(object sender, EventArgs e)
        {
            m_UpdateForm.Close();
            DataInfoManager.rebootServer();
        }

        private void Storpathbutton_Click(object sender, EventArgs e)
        {
            if (StorpathDialog.ShowDialog(this) == DialogResult.OK)
            {
                if (string.IsNullOrEmpty(DataInfoManager.m_storpath))
                {
                    RequestManager.SetStorPath(StorpathDialog.SelectedPath);
                }
                else
                {
                    RequestManager.ChangeStorPath(DataInfoManager.m_storpath, StorpathDialog.SelectedPath);
                }
            }
        }

        private void RemotecheckBox_Click(object sender, EventArgs e)
        {
            HttpUtility.Setorbwebstatus(RemotecheckBox.Checked);
            RemotecheckBox.Checked = HttpUtility.Getorbwebstatus();
        }

        private void AutostartcheckBox_Click(object sender, EventArgs e)
        {
            AutoStartClass.SetMeAutoStart(AutostartcheckBox.Checked);
        }
    }
}
