namespace InterntUpdateFather
{
    partial class FRMDownload
    {
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(360, 23);
            this.label1.Text = "در حال دانلود فایل نصبی دات نت 4.6.1 ...";
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(12, 35);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(360, 23);
            // 
            // FRMDownload
            // 
            this.ClientSize = new System.Drawing.Size(384, 70);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.progressBar1);
            this.Name = "FRMDownload";
            this.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.Text = "دانلود";
            this.Load += new System.EventHandler(this.FRMDownload_Load);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ProgressBar progressBar1;
    }
}
