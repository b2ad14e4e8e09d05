namespace EvreVo
{
    partial class DLFaildForm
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
            this.Faildlabel = new System.Windows.Forms.Label();
            this.TryAgainbutton = new System.Windows.Forms.Button();
            this.Closebutton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // Faildlabel
            // 
            this.Faildlabel.AutoSize = true;
            this.Faildlabel.ForeColor = System.Drawing.Color.Red;
            this.Faildlabel.Location = new System.Drawing.Point(40, 60);
            this.Faildlabel.Name = "Faildlabel";
            this.Faildlabel.Size = new System.Drawing.Size(0, 25);
            this.Faildlabel.TabIndex = 0;
            // 
            // TryAgainbutton
            // 
            this.TryAgainbutton.Location = new System.Drawing.Point(360, 340);
            this.TryAgainbutton.Name = "TryAgainbutton";
            this.TryAgainbutton.Size = new System.Drawing.Size(160, 45);
            this.TryAgainbutton.TabIndex = 1;
            this.TryAgainbutton.Text = "重试";
            this.TryAgainbutton.Click += new System.EventHandler(this.TryAgainbutton_Click);
            // 
            // Closebutton
            // 
            this.Closebutton.Location = new System.Drawing.Point(560, 340);
            this.Closebutton.Name = "Closebutton";
            this.Closebutton.Size = new System.Drawing.Size(160, 45);
            this.Closebutton.TabIndex = 2;
            this.Closebutton.Text = "关闭";
            this.Closebutton.Click += new System.EventHandler(this.Closebutton_Click);
            // 
            // DLFaildForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(10F, 22F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(762, 453);
            this.Controls.Add(this.Faildlabel);
            this.Controls.Add(this.TryAgainbutton);
            this.Controls.Add(this.Closebutton);
            this.Font = new System.Drawing.Font("Microsoft YaHei", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.Name = "DLFaildForm";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label Faildlabel;
        private System.Windows.Forms.Button TryAgainbutton;
        private System.Windows.Forms.Button Closebutton;
    }
}
