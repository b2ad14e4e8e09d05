using System;
using System.Windows.Forms;

namespace EvreVo
{
    /// <summary>
    /// Update page: the version is up to date, or a downloaded version can be taken up.
    /// </summary>
    public partial class UpdateTipForm : Form
    {
        public event EventHandler BtnCloseClick;
        public event EventHandler BtnDownloadClick;

        /// <summary>
        /// An empty version means there is nothing newer to take up.
        /// </summary>
        public UpdateTipForm(string version)
        {
            InitializeComponent();
            if (string.IsNullOrEmpty(version))
            {
                Tiplabel.Text = "当前已是最新版本";
                Updatebutton.Visible = false;
            }
            else
            {
                Tiplabel.Text = "新版本 " + version + " 已下载完成，是否立即更新？";
            }
        }

        public void checkboxvisble(bool bVisible)
        {
            TipcheckBox.Visible = bVisible;
        }

        private void Updatebutton_Click(object sender, EventArgs e)
        {
            if (BtnDownloadClick != null)
            {
                BtnDownloadClick(sender, e);
            }
        }

        private void Closebutton_Click(object sender, EventArgs e)
        {
            if (BtnCloseClick != null)
            {
                BtnCloseClick(sender, e);
            }
        }
    }
}
