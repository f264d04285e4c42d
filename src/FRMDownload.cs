/*
 * Downloads an installer from the InstallerUrl app setting into the temp folder when the form
 * loads and shows its progress on the bar. When the download ends, it either reports the error or
 * starts the file, then closes the form. The load handler stores the target path in a field that
 * the completion handler reads.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Configuration;

namespace InterntUpdateFather
{
    public partial class FRMDownload : Form
    {
        string installerPath;

        public FRMDownload()
        {
            InitializeComponent();
        }

        private void FRMDownload_Load(object sender, EventArgs e)
        {
            //دانلود فایل نصب نت در پوشه موقت
            string url = ConfigurationManager.AppSettings["InstallerUrl"];
            // The file name is the URL's last segment, so ".../setup.exe" becomes setup.exe in the
            // temp folder.
            installerPath = Path.Combine(Path.GetTempPath(), Path.GetFileName(url));
            WebClient client = new WebClient();
            // ProgressPercentage runs from 0 to 100, which matches the bar's default range.
            client.DownloadProgressChanged += (s, ev) => progressBar1.Value = ev.ProgressPercentage;
            client.DownloadFileCompleted += Client_DownloadFileCompleted;
            client.DownloadFileAsync(new Uri(url), installerPath);
        }

        private void Client_DownloadFileCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            if (e.Error != null)
                MessageBox.Show("خطا:" + e.Error.Message, "خطا",
                               MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, MessageBoxOptions.RightAlign);
            else
                Process.Start(installerPath);
            // The form closes in both branches: after an error and after starting the installer.
            Close();
        }
    }
}
