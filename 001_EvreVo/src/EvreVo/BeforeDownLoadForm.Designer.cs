namespace EvreVo
{
    partial class BeforeDownLoadForm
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
            this.Downloadbutton = new System.Windows.Forms.Button();
            this.Cancelbutton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // Tiplabel
            // 
            this.Tiplabel.AutoSize = true;
            this.Tiplabel.Location = new System.Drawing.Point(40, 60);
            this.Tiplabel.Name = "Tiplabel";
            this.Tiplabel.Size = new System.Drawing.Size(0, 25);
            this.Tiplabel.TabIndex = 0;
            // 
            // Downloadbutton
            // 
            this.Downloadbutton.Location = new System.Drawing.Point(360, 340);
            this.Downloadbutton.Name = "Downloadbutton";
            this.Downloadbutton.Size = new System.Drawing.Size(160, 45);
            this.Downloadbutton.TabIndex = 1;
            this.Downloadbutton.Text = "立即下载";
            this.Downloadbutton.Click += new System.EventHandler(this.Downloadbutton_Click);
            // 
            // Cancelbutton
            // 
            this.Cancelbutton.Location = new System.Drawing.Point(560, 340);
            this.Cancelbutton.Name = "Cancelbutton";
            this.Cancelbutton.Size = new System.Drawing.Size(160, 45);
            this.Cancelbutton.TabIndex = 2;
            this.Cancelbutton.Text = "取消";
            this.Cancelbutton.Click += new System.EventHandler(this.Cancelbutton_Click);
            // 
            // BeforeDownLoadForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(10F, 22F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(762, 453);
            this.Controls.Add(this.Tiplabel);
            this.Controls.Add(this.Downloadbutton);
            this.Controls.Add(this.Cancelbutton);
            this.Font = new System.Drawing.Font("Microsoft YaHei", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.Name = "BeforeDownLoadForm";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label Tiplabel;
        private System.Windows.Forms.Button Downloadbutton;
        private System.Windows.Forms.Button Cancelbutton;
    }
}
