using System;
using System.Windows.Forms;

namespace EvreVo
{
    /// <summary>
    /// Update page: the download failed, with its reason.
    /// </summary>
    public partial class DLFaildForm : Form
    {
        public event EventHandler BtnTryAgainClick;
        public event EventHandler BtnCloseClick;

        public DLFaildForm()
        {
            InitializeComponent();
        }

        public void setfaildcase(string faildcase)
        {
            Faildlabel.Text = "下载失败：" + faildcase;
        }

        private void TryAgainbutton_Click(object sender, EventArgs e)
        {
            if (BtnTryAgainClick != null)
            {
                BtnTryAgainClick(sender, e);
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
