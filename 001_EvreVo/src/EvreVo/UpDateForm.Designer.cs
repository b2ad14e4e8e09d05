namespace EvreVo
{
    partial class UpDateForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UpDateForm));
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.Updatepanel = new System.Windows.Forms.Panel();
            this.CurVersionlabel = new System.Windows.Forms.Label();
            this.NewVersionlabel = new System.Windows.Forms.Label();
            this.LastChecktimelabel = new System.Windows.Forms.Label();
            this.Dltimer = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.Color.White;
            this.label2.Font = new System.Drawing.Font("Microsoft YaHei", 13F, System.Drawing.FontStyle.Bold);
            this.label2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.label2.Location = new System.Drawing.Point(33, 104);
            this.label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(102, 25);
            this.label2.TabIndex = 0;
            this.label2.Text = "最新版本：";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.BackColor = System.Drawing.Color.White;
            this.label3.Font = new System.Drawing.Font("Microsoft YaHei", 13F, System.Drawing.FontStyle.Bold);
            this.label3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.label3.Location = new System.Drawing.Point(365, 65);
            this.label3.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(120, 25);
            this.label3.TabIndex = 0;
            this.label3.Text = "上一次检查：";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.White;
            this.label1.Font = new System.Drawing.Font("Microsoft YaHei", 13F, System.Drawing.FontStyle.Bold);
            this.label1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.label1.Location = new System.Drawing.Point(33, 65);
            this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(102, 25);
            this.label1.TabIndex = 0;
            this.label1.Text = "当前版本：";
            // 
            // Updatepanel
            // 
            this.Updatepanel.BackColor = System.Drawing.Color.White;
            this.Updatepanel.Location = new System.Drawing.Point(30, 140);
            this.Updatepanel.Margin = new System.Windows.Forms.Padding(4);
            this.Updatepanel.Name = "Updatepanel";
            this.Updatepanel.Size = new System.Drawing.Size(762, 453);
            this.Updatepanel.TabIndex = 1;
            // 
            // CurVersionlabel
            // 
            this.CurVersionlabel.AutoSize = true;
            this.CurVersionlabel.BackColor = System.Drawing.Color.White;
            this.CurVersionlabel.Font = new System.Drawing.Font("Microsoft YaHei", 13F, System.Drawing.FontStyle.Bold);
            this.CurVersionlabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.CurVersionlabel.Location = new System.Drawing.Point(140, 65);
            this.CurVersionlabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.CurVersionlabel.Name = "CurVersionlabel";
            this.CurVersionlabel.Size = new System.Drawing.Size(0, 25);
            this.CurVersionlabel.TabIndex = 0;
            // 
            // NewVersionlabel
            // 
            this.NewVersionlabel.AutoSize = true;
            this.NewVersionlabel.BackColor = System.Drawing.Color.White;
            this.NewVersionlabel.Font = new System.Drawing.Font("Microsoft YaHei", 13F, System.Drawing.FontStyle.Bold);
            this.NewVersionlabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.NewVersionlabel.Location = new System.Drawing.Point(140, 104);
            this.NewVersionlabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.NewVersionlabel.Name = "NewVersionlabel";
            this.NewVersionlabel.Size = new System.Drawing.Size(0, 25);
            this.NewVersionlabel.TabIndex = 0;
            // 
            // LastChecktimelabel
            // 
            this.LastChecktimelabel.AutoSize = true;
            this.LastChecktimelabel.BackColor = System.Drawing.Color.White;
            this.LastChecktimelabel.Font = new System.Drawing.Font("Microsoft YaHei", 13F, System.Drawing.FontStyle.Bold);
            this.LastChecktimelabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.LastChecktimelabel.Location = new System.Drawing.Point(478, 65);
            this.LastChecktimelabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.LastChecktimelabel.Name = "LastChecktimelabel";
            this.LastChecktimelabel.Size = new System.Drawing.Size(0, 25);
            this.LastChecktimelabel.TabIndex = 0;
            // 
            // Dltimer
            // 
            this.Dltimer.Tick += new System.EventHandler(this.Dltimer_Tick);
            // 
            // UpDateForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(10F, 22F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(800, 600);
            this.Controls.Add(this.Updatepanel);
            this.Controls.Add(this.NewVersionlabel);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.LastChecktimelabel);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.CurVersionlabel);
            this.Controls.Add(this.label1);
            this.Font = new System.Drawing.Font("Microsoft YaHei", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MinimizeBox = false;
            this.Name = "UpDateForm";
            this.Padding = new System.Windows.Forms.Padding(29, 51, 29, 26);
            this.Text = "海康云智存检查更新";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.UpDateForm_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Panel Updatepanel;
        private System.Windows.Forms.Label CurVersionlabel;
        private System.Windows.Forms.Label NewVersionlabel;
        private System.Windows.Forms.Label LastChecktimelabel;
        private System.Windows.Forms.Timer Dltimer;
    }
}
