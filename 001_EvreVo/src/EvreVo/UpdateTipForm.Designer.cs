namespace EvreVo
{
    partial class UpdateTipForm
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
            this.TipcheckBox = new System.Windows.Forms.CheckBox();
            this.Updatebutton = new System.Windows.Forms.Button();
            this.Closebutton = new System.Windows.Forms.Button();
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
            // TipcheckBox
            // 
            this.TipcheckBox.AutoSize = true;
            this.TipcheckBox.Checked = true;
            this.TipcheckBox.Location = new System.Drawing.Point(40, 140);
            this.TipcheckBox.Name = "TipcheckBox";
            this.TipcheckBox.Size = new System.Drawing.Size(200, 29);
            this.TipcheckBox.TabIndex = 1;
            this.TipcheckBox.Text = "有新版本时提醒我";
            // 
            // Updatebutton
            // 
            this.Updatebutton.Location = new System.Drawing.Point(360, 340);
            this.Updatebutton.Name = "Updatebutton";
            this.Updatebutton.Size = new System.Drawing.Size(160, 45);
            this.Updatebutton.TabIndex = 2;
            this.Updatebutton.Text = "立即更新";
            this.Updatebutton.Click += new System.EventHandler(this.Updatebutton_Click);
            // 
            // Closebutton
            // 
            this.Closebutton.Location = new System.Drawing.Point(560, 340);
            this.Closebutton.Name = "Closebutton";
            this.Closebutton.Size = new System.Drawing.Size(160, 45);
            this.Closebutton.TabIndex = 3;
            this.Closebutton.Text = "关闭";
            this.Closebutton.Click += new System.EventHandler(this.Closebutton_Click);
            // 
            // UpdateTipForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(10F, 22F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(762, 453);
            this.Controls.Add(this.Tiplabel);
            this.Controls.Add(this.TipcheckBox);
            this.Controls.Add(this.Updatebutton);
            this.Controls.Add(this.Closebutton);
            this.Font = new System.Drawing.Font("Microsoft YaHei", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.Name = "UpdateTipForm";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label Tiplabel;
        private System.Windows.Forms.CheckBox TipcheckBox;
        private System.Windows.Forms.Button Updatebutton;
        private System.Windows.Forms.Button Closebutton;
    }
}
