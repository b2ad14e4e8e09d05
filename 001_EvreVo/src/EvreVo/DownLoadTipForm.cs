using System;
using System.Windows.Forms;

namespace EvreVo
{
    /// <summary>
    /// Update page: the download's progress.
    /// </summary>
    public partial class DownLoadTipForm : Form
    {
        public event EventHandler BtnMiniClick;

        public DownLoadTipForm()
        {
            InitializeComponent();
        }

        public void setprocess(int percent)
        {
            DLprogressBar.Value = Math.Max(0, Math.Min(100, percent));
            Percentlabel.Text = percent + "%";
        }

        private void Minibutton_Click(object sender, EventArgs e)
        {
            if (BtnMiniClick != null)
            {
                BtnMiniClick(sender, e);
            }
        }
    }
}
