namespace EvreVo
{
    partial class DownLoadTipForm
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
            this.Tiplabel = new System.Windows.Forms.Label();
            this.DLprogressBar = new System.Windows.Forms.ProgressBar();
            this.Percentlabel = new System.Windows.Forms.Label();
            this.Minibutton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // Tiplabel
            // 
            this.Tiplabel.AutoSize = true;
            this.Tiplabel.Location = new System.Drawing.Point(40, 60);
            this.Tiplabel.Name = "Tiplabel";
            this.Tiplabel.Size = new System.Drawing.Size(200, 25);
            this.Tiplabel.TabIndex = 0;
            this.Tiplabel.Text = "正在下载更新包…";
            // 
            // DLprogressBar
            // 
            this.DLprogressBar.Location = new System.Drawing.Point(40, 140);
            this.DLprogressBar.Name = "DLprogressBar";
            this.DLprogressBar.Size = new System.Drawing.Size(580, 30);
            this.DLprogressBar.TabIndex = 1;
            // 
            // Percentlabel
            // 
            this.Percentlabel.AutoSize = true;
            this.Percentlabel.Location = new System.Drawing.Point(640, 142);
            this.Percentlabel.Name = "Percentlabel";
            this.Percentlabel.Size = new System.Drawing.Size(40, 25);
            this.Percentlabel.TabIndex = 2;
            this.Percentlabel.Text = "0%";
            // 
            // Minibutton
            // 
            this.Minibutton.Location = new System.Drawing.Point(560, 340);
            this.Minibutton.Name = "Minibutton";
            this.Minibutton.Size = new System.Drawing.Size(160, 45);
            this.Minibutton.TabIndex = 3;
            this.Minibutton.Text = "最小化";
            this.Minibutton.Click += new System.EventHandler(this.Minibutton_Click);
            // 
            // DownLoadTipForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(10F, 22F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(762, 453);
            this.Controls.Add(this.Tiplabel);
            this.Controls.Add(this.DLprogressBar);
            this.Controls.Add(this.Percentlabel);
            this.Controls.Add(this.Minibutton);
            this.Font = new System.Drawing.Font("Microsoft YaHei", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.Name = "DownLoadTipForm";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label Tiplabel;
        private System.Windows.Forms.ProgressBar DLprogressBar;
        private System.Windows.Forms.Label Percentlabel;
        private System.Windows.Forms.Button Minibutton;
    }
}
