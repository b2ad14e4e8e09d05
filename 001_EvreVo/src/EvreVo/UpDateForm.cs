/*
 * Hosts an update dialog whose panel shows one embedded page at a time: update prompt,
 * pre-download prompt, download progress or download failure. Each page's button events are wired
 * back to handlers here. The constructor picks the first page from the step argument. Init fills
 * the current-version, last-check and new-version labels from DataInfoManager and the ini file.
 * Starting a download sets the shared status to DOWNLOAD_START, runs GetUpdateRate on a background
 * thread and enables Dltimer, which polls DataInfoManager.m_dlstatus and downloadbit on the UI
 * thread. On success the timer switches back to the update prompt; on failure it shows the failure
 * page with a reason.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;

namespace EvreVo
{
    public partial class UpDateForm : MainBaseForm
    {
        /// <summary>
        /// Static, so it is shared by every instance. When false, closing the window while the
        /// download page is shown skips the confirmation box.
        /// </summary>
        public static bool CloseTips = true;
        /// <summary>
        /// Each of these fields keeps the last page created of its kind. Dltimer_Tick acts only
        /// once m_DownloadtipForm is non-null, and FormClosing tests whether that page is in the
        /// panel.
        /// </summary>
        private UpdateTipForm m_UpdatetipForm;
        private DownLoadTipForm m_DownloadtipForm;
        private BeforeDownLoadForm m_beformdlForm;
        private DLFaildForm m_FaildForm;
            
        public  delegate void BtnEventHandle(object sender, EventArgs e);

        /// <summary>
        /// BtnUpdateClick is raised by OnUpdateClick, from the update prompt's download button.
        /// BtnUpdateTipsClick is raised when a download starts, succeeds or fails, with
        /// DataInfoManager.notifytips set just before.
        /// </summary>
        public event BtnEventHandle BtnUpdateClick;
        public event BtnEventHandle BtnUpdateTipsClick;

        /// <summary>
        /// Carries the progress value cast from DataInfoManager.downloadbit, with status true while
        /// progressing or on success and false on failure.
        /// </summary>
        public delegate void Btnupdate(int bit, bool status);
        public event Btnupdate BtnNotifyTips;

        /// <summary>
        /// A value of 1 opens the update prompt; any other value opens the pre-download page.
        /// </summary>
        private  int step = 0;
        /// <summary>
        /// Passed to the update prompt's checkbox visibility and used to pick the pre-download
        /// page's cancel text.
        /// </summary>
        private bool checktipsstatus = true;
        /// <summary>
        /// InitializeComponent must run before Init, because Init writes to the labels it creates.
        /// initForm then builds the first page, and the update-prompt path calls Init once more.
        /// </summary>
        public UpDateForm(int updatestep,bool checkstatus = true)
        {  
            InitializeComponent();
            step = updatestep;
            checktipsstatus = checkstatus;
            Init();
            
            initForm();
        }

        public void AddForm_UpdatetipForm()
        {
            // The version shown is the part before "_Build_" with every uppercase V removed.
            // "V1.2.3_Build_230415" gives "1.2.3". With no "_Build_", or with more than one, the
            // split length is not 2 and an empty version is passed.
            string tempversion = "";
            if (DataInfoManager.m_NewversionInfo != null && !string.IsNullOrEmpty(DataInfoManager.m_NewversionInfo.str_version))
            {
                string[] strret = System.Text.RegularExpressions.Regex.Split(DataInfoManager.m_NewversionInfo.str_version,
                           "_Build_", System.Text.RegularExpressions.RegexOptions.IgnoreCase);

                if (strret != null && strret.Length == 2)
                {
                    tempversion = strret[0].Replace("V", "");
                }
            }

            m_UpdatetipForm = new UpdateTipForm(tempversion);
            m_UpdatetipForm.checkboxvisble(checktipsstatus);
            m_UpdatetipForm.BtnCloseClick += OnCloseclick;
            m_UpdatetipForm.BtnDownloadClick += OnUpdateClick;
            
            // A Form can only sit inside a panel as a child when TopLevel is false; the border is
            // removed and the page is docked to fill the panel.
            m_UpdatetipForm.Dock = DockStyle.Fill;
            m_UpdatetipForm.TopLevel = false;
            m_UpdatetipForm.FormBorderStyle = FormBorderStyle.None;
            while (Updatepanel.Controls.Count > 0) Updatepanel.Controls[0].Dispose();
            m_UpdatetipForm.Parent = Updatepanel;

            // The panel holds one page at a time. Each AddForm_ method replaces whatever page was
            // shown before, and disposes it above.
            Updatepanel.Controls.Clear();
            Updatepanel.Controls.Add(m_UpdatetipForm);
            m_UpdatetipForm.Size = Updatepanel.Size;
            // Re-reads the labels so they match the latest version info and check time.
            Init();
            m_UpdatetipForm.Show();
        }

        public void AddForm_DownloadtipForm()
        {
            m_DownloadtipForm = new DownLoadTipForm();
            // Only the minimize button is wired here, so leaving this page goes through the
            // window's close box and the confirmation in UpDateForm_FormClosing.
            m_DownloadtipForm.BtnMiniClick += OnMiniClick;

            m_DownloadtipForm.Dock = DockStyle.Fill;
            m_DownloadtipForm.TopLevel = false;
            m_DownloadtipForm.FormBorderStyle = FormBorderStyle.None;
            while (Updatepanel.Controls.Count > 0) Updatepanel.Controls[0].Dispose();
            m_DownloadtipForm.Parent = Updatepanel;

            Updatepanel.Controls.Clear();
            Updatepanel.Controls.Add(m_DownloadtipForm);
            m_DownloadtipForm.Size = Updatepanel.Size;
            m_DownloadtipForm.Show();
            Init();

            // Repaints immediately, so the progress page is visible before OnBtnDownloadForm
            // starts the download thread.
            this.Refresh();
        }

        /// <summary>
        /// Returns true only when no page is currently shown in the panel.
        /// </summary>
        public bool containnull()
        {
            if (Updatepanel.Controls.Count == 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public void AddForm_BFDownloadForm()
        {
            // Splits as in AddForm_UpdatetipForm, but also keeps the build part:
            // "V2.0_Build_230415" gives "2.0" and "230415".
            string tempversion = "";
            string tempbuild = "";
            if (DataInfoManager.m_NewversionInfo != null && !string.IsNullOrEmpty(DataInfoManager.m_NewversionInfo.str_version))
            {
                string[] strret = System.Text.RegularExpressions.Regex.Split(DataInfoManager.m_NewversionInfo.str_version,
                            "_Build_", System.Text.RegularExpressions.RegexOptions.IgnoreCase);

                if (strret != null && strret.Length == 2)
                {
                    tempversion = strret[0].Replace("V", "");
                    tempbuild = strret[1];
                }
            }

            m_beformdlForm = new BeforeDownLoadForm(tempversion, tempbuild);

            string tempstring = "";
            // The cancel button text depends on checktipsstatus, and the chosen branch is logged.
            if(!checktipsstatus)
            {
                tempstring = "取消";
                m_beformdlForm.setcancelstring(tempstring);
                RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, "提示取消", false, "business");

            }
            else
            {
                tempstring = "以后再说";
                m_beformdlForm.setcancelstring(tempstring);
                RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, "提示以后再说", false, "business");

            }
            m_beformdlForm.BtnDownloadClick += OnBtnDownloadForm;
            m_beformdlForm.BtnCloseClick += OnCloseclick;

            m_beformdlForm.Dock = DockStyle.Fill;
            m_beformdlForm.TopLevel = false;
            m_beformdlForm.FormBorderStyle = FormBorderStyle.None;
            while (Updatepanel.Controls.Count > 0) Updatepanel.Controls[0].Dispose();
            m_beformdlForm.Parent = Updatepanel;

            Updatepanel.Controls.Clear();
            Updatepanel.Controls.Add(m_beformdlForm);
            m_beformdlForm.Size = Updatepanel.Size;
            m_beformdlForm.Show();
        }

        /// <summary>
        /// Every failure inside is caught and logged. Labels set before the failure keep their new
        /// text; labels after it keep their old text.
        /// </summary>
        public void Init()
        {
           
            try
            {
                
                // The current version comes from GetQRcode().str_version when present, otherwise
                // from the ini key Param/Currentversion.
                if (DataInfoManager.GetQRcode() != null && !string.IsNullOrEmpty(DataInfoManager.GetQRcode().str_version))
                {
                    string[] strret = System.Text.RegularExpressions.Regex.Split(DataInfoManager.GetQRcode().str_version,
                               "_Build_", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                    if (strret.Length == 2)
                    {
                        // The build part is read as yymmdd. "V1.2.3_Build_230415" becomes "1.2.3
                        // (2023.04.15)". A build part shorter than 6 characters makes Substring
                        // throw, which the catch below logs.
                        CurVersionlabel.Text =  strret[0].Replace("V", "") + " (20"
                                                + strret[1].Substring(0,2)
                                                +"."+strret[1].Substring(2, 2)
                                                +"." + strret[1].Substring(4, 2)
                                                +")";
                    }
	            }
                else
                {
                    string  version = DataInfoManager.IniReadValue("Param", "Currentversion");
                    if (!string.IsNullOrEmpty(version))
                    {
                        string[] strret = System.Text.RegularExpressions.Regex.Split(version,
                                   "_Build_", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                        if (strret.Length == 2)
                        {
                            CurVersionlabel.Text =  strret[0].Replace("V", "") + " (20"
                                                    + strret[1].Substring(0, 2)
                                                    + "." + strret[1].Substring(2, 2)
                                                    + "." + strret[1].Substring(4, 2)
                                                    + ")";

                        }
                    }
                }

                // With no stored check time, the current time string is written to the ini and the
                // label shows the not-checked text. The next Init call therefore shows that
                // written time.
                if (!string.IsNullOrEmpty(DataInfoManager.IniReadValue("Param", "CheckTime")))
                {
                     LastChecktimelabel.Text = DataInfoManager.IniReadValue("Param", "CheckTime");
                }
                else
                {
                    DataInfoManager.IniWriteValue("Param", "CheckTime", DataInfoManager.GetTimestring());
                    LastChecktimelabel.Text = "未检测";
                }
                
                // The new version uses the same yymmdd formatting; without version info the label
                // shows the not-checked text.
                if (DataInfoManager.m_NewversionInfo != null && !string.IsNullOrEmpty(DataInfoManager.m_NewversionInfo.str_version))
                {
                    string[] strret = System.Text.RegularExpressions.Regex.Split(DataInfoManager.m_NewversionInfo.str_version,
                            "_Build_", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                    if (strret.Length == 2)
                    {
                        NewVersionlabel.Text =  strret[0].Replace("V", "") + " (20"
                                               + strret[1].Substring(0, 2)
                                               + "." + strret[1].Substring(2, 2)
                                               + "." + strret[1].Substring(4, 2)
                                               + ")";
                    }
                    
                }
                else
                {
                    NewVersionlabel.Text =  "未检测";
                }

            }
            catch (Exception e)
            {
                RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, e.ToString(), false, "business");
            }
        }

        public void initForm()
        {
            if(step == 1)
            {
                AddForm_UpdatetipForm();
            }
            else
            {
                AddForm_BFDownloadForm();
            }
        }

        /// <summary>
        /// The progress page is created first, so Dltimer_Tick finds m_DownloadtipForm set. The
        /// status is reset to DOWNLOAD_START before the thread starts and the timer is enabled, so
        /// the first tick cannot act on a success or failure code left over from an earlier
        /// attempt.
        /// </summary>
        private void OnBtnDownloadForm(object sender, EventArgs e)
        {
            AddForm_DownloadtipForm();
            if (BtnUpdateTipsClick != null)
            {
                // notifytips is only assigned when someone is subscribed to BtnUpdateTipsClick.
                DataInfoManager.notifytips = "海康云智存更新包下载中";
                BtnUpdateTipsClick(sender, e);
            }
            DataInfoManager.m_dlstatus = DOWNLOAD_ERR_CODE.DOWNLOAD_START;
            download();
            Dltimer.Enabled = true;
        }
        /// <summary>
        /// Hides the window rather than closing it, so Dltimer keeps polling and the download
        /// continues.
        /// </summary>
        private void OnMiniClick(object sender, EventArgs e)
        {
            this.Visible = false;
            RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, "最小化下载窗口", false, "business");
        }
        /// <summary>
        /// Shared close handler for the update prompt, pre-download page and failure page.
        /// </summary>
        private void OnCloseclick(object sender, EventArgs e)
        {
            RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, "关闭下载窗口", false, "business");
            GC.Collect();
            this.Close();
        }

        private void OnUpdateClick(object sender, EventArgs e)
        {
            if (BtnUpdateClick != null)
            {
                BtnUpdateClick(sender, e);
            }
        }

        public void AddForm_FaildForm(string faildcase)
        {
            m_FaildForm = new DLFaildForm();
            m_FaildForm.setfaildcase(faildcase);
            // Try again reruns OnBtnDownloadForm, which replaces this page with a new progress
            // page and restarts the download.
            m_FaildForm.BtnTryAgainClick += DLAgainClick;
            m_FaildForm.BtnCloseClick += OnCloseclick;

            m_FaildForm.Dock = DockStyle.Fill;
            m_FaildForm.TopLevel = false;
            m_FaildForm.FormBorderStyle = FormBorderStyle.None;
            while (Updatepanel.Controls.Count > 0) Updatepanel.Controls[0].Dispose();
            m_FaildForm.Parent = Updatepanel;

            Updatepanel.Controls.Clear();
            Updatepanel.Controls.Add(m_FaildForm);
            m_FaildForm.Size = Updatepanel.Size;
            m_FaildForm.Show();
        }
        /// <summary>
        /// The thread is a background thread, so it will not keep the process alive on exit.
        /// Dltimer_Tick reads the results from DataInfoManager rather than from the thread.
        /// </summary>
        public void download()
        {
            ThreadStart startdownload = new ThreadStart(WebRequestAPP.HttpUtility.GetUpdateRate);
            Thread stepDownLoad = new Thread(startdownload);
            stepDownLoad.IsBackground = true;
            stepDownLoad.Start();
        }
        private void DLAgainClick(object sender, EventArgs e)
        {
            OnBtnDownloadForm(sender, e);
        }

        /// <summary>
        /// Does nothing until a progress page exists. MID and SUCCESS push progress; DOWNLOAD_START
        /// waits; every other code is treated as a failure.
        /// </summary>
        private void Dltimer_Tick(object sender, EventArgs e)
        {
            if (m_DownloadtipForm != null)
            {
                if(DataInfoManager.m_dlstatus == DOWNLOAD_ERR_CODE.DOWNLOAD_MID
                    || DataInfoManager.m_dlstatus == DOWNLOAD_ERR_CODE.DOWNLOAD_SUCCESS)
                {
                    m_DownloadtipForm.setprocess((int)DataInfoManager.downloadbit);
                    if (BtnNotifyTips != null)
                    {
                        BtnNotifyTips((int)DataInfoManager.downloadbit,true);
                    }
                    if (DataInfoManager.m_dlstatus == DOWNLOAD_ERR_CODE.DOWNLOAD_SUCCESS)
                    {
                        // The timer is stopped before the page swap, so the success branch runs
                        // only once.
                        Dltimer.Enabled = false;
                        AddForm_UpdatetipForm();
                        if (BtnUpdateTipsClick != null)
                        {
                            DataInfoManager.notifytips = "新版程序下载成功";
                            BtnUpdateTipsClick(sender, e);
                        }
                    }
                }
                else if(DataInfoManager.m_dlstatus == DOWNLOAD_ERR_CODE.DOWNLOAD_START)
                {

                }
                else
                {
                    // Stopped first, so later ticks do not build further failure pages.
                    Dltimer.Enabled = false; 
                    string tempfaild = "";
                    // Each known failure code maps to its own reason text; any unlisted code gets
                    // the unknown-error text.
                    if (DataInfoManager.m_dlstatus == DOWNLOAD_ERR_CODE.DOWNLOAD_SERVERFAILED)
                    {
                        tempfaild = "服务器下载程序失败";
                    }
                    else if (DataInfoManager.m_dlstatus == DOWNLOAD_ERR_CODE.DOWNLOAD_READONLY_MISTAKE)
                    {
                        tempfaild = "下载地址为只读，无法写入";
                    }
                    else if (DataInfoManager.m_dlstatus == DOWNLOAD_ERR_CODE.DOWNLOAD_LPOWERMISTAKE)
                    {
                        tempfaild = "电量过低";
                    }
                    else if (DataInfoManager.m_dlstatus == DOWNLOAD_ERR_CODE.DOWNLOAD_SPACEMISTAKE)
                    {
                        tempfaild = "下载地址容量不足";
                    }
                    else if (DataInfoManager.m_dlstatus == DOWNLOAD_ERR_CODE.DOWNLOAD_FAILED)
                    {
                        tempfaild = "服务程序异常";
                    }
                    else
                    {
                        tempfaild = "未知错误";
                    }
                    if (BtnUpdateTipsClick != null)
                    {
                        DataInfoManager.notifytips = "新版程序下载失败";
                        BtnUpdateTipsClick(sender, e);
                    }
                    if (BtnNotifyTips != null)
                    {
                        // Reports the last progress value with status false so subscribers can
                        // show the failure.
                        BtnNotifyTips((int)DataInfoManager.downloadbit, false);
                    }
                    AddForm_FaildForm(tempfaild);
                }
                

            }
        }

        private void UpDateForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, "更新界面关闭原因" + e.CloseReason.ToString(), false, "business");
            // The confirmation only applies while the progress page is in the panel, the user is
            // closing the window and CloseTips is true. Other close reasons close the window
            // without asking.
            if (Updatepanel.Contains(m_DownloadtipForm))
            {
                if (e.CloseReason == CloseReason.UserClosing && CloseTips)
                {
                    DorderixDialogResult ret = DorderixMessage.ShowWarningMessageBox("确认要退出海康云智存更新？ ", "海康云智存", DorderixMessageBoxButtons.OKCancel);
                    RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, "更新界面关闭原因1" + ret.ToString(), false, "business");
                    // Any answer other than OK cancels the close. OK lets the window close and
                    // clears DataInfoManager.showupdateForm.
                    if (ret != DorderixDialogResult.OK)
                    {
                        e.Cancel = true;
                        RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, "更新界面关闭原因2" + ret.ToString(), false, "business");
                    }
                    else
                    {
                        DataInfoManager.showupdateForm = false;
                    }
                }
            }
            
        }
    }
}
