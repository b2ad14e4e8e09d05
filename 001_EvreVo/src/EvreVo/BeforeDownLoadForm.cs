using System;
using System.Windows.Forms;

namespace EvreVo
{
    /// <summary>
    /// Update page: a newer version is offered for download.
    /// </summary>
    public partial class BeforeDownLoadForm : Form
    {
        public event EventHandler BtnDownloadClick;
        public event EventHandler BtnCloseClick;

        public BeforeDownLoadForm(string version, string build)
        {
            InitializeComponent();
            Tiplabel.Text = "发现新版本 " + version + " (Build " + build + ")，是否立即下载？";
        }

        public void setcancelstring(string text)
        {
            Cancelbutton.Text = text;
        }

        private void Downloadbutton_Click(object sender, EventArgs e)
        {
            if (BtnDownloadClick != null)
            {
                BtnDownloadClick(sender, e);
            }
        }

        private void Cancelbutton_Click(object sender, EventArgs e)
        {
            if (BtnCloseClick != null)
            {
                BtnCloseClick(sender, e);
            }
        }
    }
}
