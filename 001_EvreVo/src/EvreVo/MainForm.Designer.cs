namespace EvreVo
{
    partial class MainForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.Regstatuslabel = new System.Windows.Forms.Label();
            this.Netstatuslabel = new System.Windows.Forms.Label();
            this.Versionlabel = new System.Windows.Forms.Label();
            this.Storpathlabel = new System.Windows.Forms.Label();
            this.Tipslabel = new System.Windows.Forms.Label();
            this.Progresslabel = new System.Windows.Forms.Label();
            this.Updatebutton = new System.Windows.Forms.Button();
            this.Storpathbutton = new System.Windows.Forms.Button();
            this.RemotecheckBox = new System.Windows.Forms.CheckBox();
            this.AutostartcheckBox = new System.Windows.Forms.CheckBox();
            this.Refreshtimer = new System.Windows.Forms.Timer(this.components);
            this.StorpathDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.SuspendLayout();
            // 
            // Regstatuslabel
            // 
            this.Regstatuslabel.AutoSize = true;
            this.Regstatuslabel.Location = new System.Drawing.Point(30, 30);
            this.Regstatuslabel.Name = "Regstatuslabel";
            this.Regstatuslabel.Size = new System.Drawing.Size(100, 25);
            this.Regstatuslabel.TabIndex = 0;
            this.Regstatuslabel.Text = "注册状态：";
            // 
            // Netstatuslabel
            // 
            this.Netstatuslabel.AutoSize = true;
            this.Netstatuslabel.Location = new System.Drawing.Point(30, 70);
            this.Netstatuslabel.Name = "Netstatuslabel";
            this.Netstatuslabel.Size = new System.Drawing.Size(100, 25);
            this.Netstatuslabel.TabIndex = 1;
            this.Netstatuslabel.Text = "网络状态：";
            // 
            // Versionlabel
            // 
            this.Versionlabel.AutoSize = true;
            this.Versionlabel.Location = new System.Drawing.Point(30, 110);
            this.Versionlabel.Name = "Versionlabel";
            this.Versionlabel.Size = new System.Drawing.Size(100, 25);
            this.Versionlabel.TabIndex = 2;
            this.Versionlabel.Text = "当前版本：";
            // 
            // Storpathlabel
            // 
            this.Storpathlabel.AutoSize = true;
            this.Storpathlabel.Location = new System.Drawing.Point(30, 150);
            this.Storpathlabel.Name = "Storpathlabel";
            this.Storpathlabel.Size = new System.Drawing.Size(100, 25);
            this.Storpathlabel.TabIndex = 3;
            this.Storpathlabel.Text = "存储路径：";
            // 
            // Tipslabel
            // 
            this.Tipslabel.AutoSize = true;
            this.Tipslabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.Tipslabel.Location = new System.Drawing.Point(30, 300);
            this.Tipslabel.Name = "Tipslabel";
            this.Tipslabel.Size = new System.Drawing.Size(0, 25);
            this.Tipslabel.TabIndex = 4;
            // 
            // Progresslabel
            // 
            this.Progresslabel.AutoSize = true;
            this.Progresslabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.Progresslabel.Location = new System.Drawing.Point(30, 340);
            this.Progresslabel.Name = "Progresslabel";
            this.Progresslabel.Size = new System.Drawing.Size(0, 25);
            this.Progresslabel.TabIndex = 5;
            // 
            // Updatebutton
            // 
            this.Updatebutton.Location = new System.Drawing.Point(420, 25);
            this.Updatebutton.Name = "Updatebutton";
            this.Updatebutton.Size = new System.Drawing.Size(150, 40);
            this.Updatebutton.TabIndex = 6;
            this.Updatebutton.Text = "检查更新";
            this.Updatebutton.Click += new System.EventHandler(this.Updatebutton_Click);
            // 
            // Storpathbutton
            // 
            this.Storpathbutton.Location = new System.Drawing.Point(420, 145);
            this.Storpathbutton.Name = "Storpathbutton";
            this.Storpathbutton.Size = new System.Drawing.Size(150, 40);
            this.Storpathbutton.TabIndex = 7;
            this.Storpathbutton.Text = "更改存储路径";
            this.Storpathbutton.Click += new System.EventHandler(this.Storpathbutton_Click);
            // 
            // RemotecheckBox
            // 
            this.RemotecheckBox.AutoSize = true;
            this.RemotecheckBox.Location = new System.Drawing.Point(30, 200);
            this.RemotecheckBox.Name = "RemotecheckBox";
            this.RemotecheckBox.Size = new System.Drawing.Size(120, 29);
            this.RemotecheckBox.TabIndex = 8;
            this.RemotecheckBox.Text = "远程访问";
            this.RemotecheckBox.Click += new System.EventHandler(this.RemotecheckBox_Click);
            // 
            // AutostartcheckBox
            // 
            this.AutostartcheckBox.AutoSize = true;
            this.AutostartcheckBox.Location = new System.Drawing.Point(30, 240);
            this.AutostartcheckBox.Name = "AutostartcheckBox";
            this.AutostartcheckBox.Size = new System.Drawing.Size(140, 29);
            this.AutostartcheckBox.TabIndex = 9;
            this.AutostartcheckBox.Text = "开机自启动";
            this.AutostartcheckBox.Click += new System.EventHandler(this.AutostartcheckBox_Click);
            // 
            // Refreshtimer
            // 
            this.Refreshtimer.Enabled = true;
            this.Refreshtimer.Interval = 1000;
            this.Refreshtimer.Tick += new System.EventHandler(this.Refreshtimer_Tick);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(10F, 22F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(600, 400);
            this.Controls.Add(this.Regstatuslabel);
            this.Controls.Add(this.Netstatuslabel);
            this.Controls.Add(this.Versionlabel);
            this.Controls.Add(this.Storpathlabel);
            this.Controls.Add(this.Tipslabel);
            this.Controls.Add(this.Progresslabel);
            this.Controls.Add(this.Updatebutton);
            this.Controls.Add(this.Storpathbutton);
            this.Controls.Add(this.RemotecheckBox);
            this.Controls.Add(this.AutostartcheckBox);
            this.Font = new System.Drawing.Font("Microsoft YaHei", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.Name = "MainForm";
            this.Text = "EvreVo";
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.MainForm_FormClosed);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label Regstatuslabel;
        private System.Windows.Forms.Label Netstatuslabel;
        private System.Windows.Forms.Label Versionlabel;
        private System.Windows.Forms.Label Storpathlabel;
        private System.Windows.Forms.Label Tipslabel;
        private System.Windows.Forms.Label Progresslabel;
        private System.Windows.Forms.Button Updatebutton;
        private System.Windows.Forms.Button Storpathbutton;
        private System.Windows.Forms.CheckBox RemotecheckBox;
        private System.Windows.Forms.CheckBox AutostartcheckBox;
        private System.Windows.Forms.Timer Refreshtimer;
        private System.Windows.Forms.FolderBrowserDialog StorpathDialog;
    }
}
