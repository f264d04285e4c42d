/*
 * Launches Internet_UpdateOrgin.exe from the startup folder. It ends other copies of itself, then
 * reads the installed .NET Framework 4.x release from the registry. If that maps below 461, it
 * offers a download form instead. Otherwise it writes the resource-embedded copy when none exists,
 * or replaces the existing one when the embedded file version is higher, first stopping running
 * copies. It then starts that executable with its own arguments quoted.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;

namespace InterntUpdateFather
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            try
            {
                // Any other process with this launcher's name is ended so only one instance runs;
                // failures to enumerate or kill are swallowed by the empty catch.
                foreach (Process p in Process.GetProcesses())
                {
                    if (p.ProcessName == Process.GetCurrentProcess().ProcessName && p.Id != Process.GetCurrentProcess().Id)
                    {
                        p.Kill();
                    }
                }
            }
            catch
            { }
            string origionPath = Path.Combine(Application.StartupPath, "Internet_UpdateOrgin.exe");
            // The registry release maps to a three-digit code. A release of 394254 gives 461 and
            // passes, while 393295 gives 460 and a failed registry read gives 0; both lead to the
            // prompt.
            if (Get45PlusFromRegistry() < 461)
            {
                DialogResult dr = MessageBox.Show("این سیستم نیاز به نصب دانت ورژن 4.6.1 دارد" + Environment.NewLine + " آیا مایل دانلود خودکار فایل نصبی آن هستید؟>", "خطا",
                              MessageBoxButtons.YesNo, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, MessageBoxOptions.RightAlign);
                // Only the Yes answer runs the download form and ends the launcher. Any other
                // answer opens the page in the browser and falls through to start the main
                // program, if it is there.
                if (dr != DialogResult.Yes)
                {
                    Process.Start("https://downloads.example/مرکزدانلود");
                }
                else
                {
                    //نصب فایل نت
                    Application.Run(new FRMDownload());
                    return;
                }
            }
            else
            {
                try
                {
                    // When the file is absent, the embedded bytes are written directly with no
                    // version check.
                    if (!File.Exists(origionPath))
                        File.WriteAllBytes(origionPath, Properties.Resources.Internet_UpdateOrgin);
                    else
                    {
                        FileVersionInfo installedVersion = FileVersionInfo.GetVersionInfo(origionPath);
                        // The embedded copy goes to a temporary file first because FileVersionInfo
                        // reads version data from a file on disk.
                        File.WriteAllBytes(Path.Combine(Application.StartupPath, "Internet_UpdateTmp.exe"), Properties.Resources.Internet_UpdateOrgin);
                        System.Threading.Thread.Sleep(1000);
                        FileVersionInfo embeddedVersion = FileVersionInfo.GetVersionInfo(Path.Combine(Application.StartupPath, "Internet_UpdateTmp.exe"));
                        // Replacement happens only when the embedded version is strictly greater.
                        // With 1.0.2 installed and 1.0.3 embedded, the old file is removed and the
                        // temp file moved into place; equal versions keep the installed file.
                        if (ParseVersion(installedVersion.FileVersion) < ParseVersion(embeddedVersion.FileVersion))
                        {
                            // Running copies are stopped first because Windows will not delete an
                            // executable that is in use.
                            KillApp();
                            File.Delete(origionPath);
                            File.Move(Path.Combine(Application.StartupPath, "Internet_UpdateTmp.exe"), origionPath);
                        }
                        // After a move the temp path no longer exists, and File.Delete does not
                        // throw for a missing file, so this line serves both branches.
                        File.Delete(Path.Combine(Application.StartupPath, "Internet_UpdateTmp.exe"));
                    }

                }
                catch (Exception ex)
                {
                    // Errors in the copy step are shown, and the launch below still proceeds.
                    MessageBox.Show("خطا:" + ex.Message, "خطا",
                                   MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, MessageBoxOptions.RightAlign);
                    //اگر خطایی در بازبیس وجود داشت ادامه برنامه تا اجرای اپلیکیشن اصلی
                }
            }
            // Arguments are quoted and joined with single spaces before being passed on to the
            // main program.
            string arguments = "";
            if (args != null && args.Length > 0)
                foreach (string s in args)
                    arguments += "\"" + s + "\" ";
            Process process = new Process();
            process.StartInfo = new ProcessStartInfo(origionPath, arguments);
            // The process is started only when the executable exists, so a failed first write
            // leaves nothing to launch.
            if (File.Exists(origionPath))
                process.Start();
        }

        private static void KillApp()
        {
            try
            {
                foreach (Process p in Process.GetProcesses())
                {
                    // StartsWith matches any process whose name begins with this prefix, not just
                    // the exact name. WaitForExit blocks until each one has ended.
                    if (p.ProcessName.StartsWith("Internet_UpdateOrgin") && Process.GetCurrentProcess().Id != p.Id)
                    {
                        p.Kill();
                        p.WaitForExit();
                    }
                }
            }
            catch
            { }
        }

        private static Version ParseVersion(string ver)
        {
            #region آماده سازی عدد ورژن
            string[] parts = ver.Split(".".ToCharArray());
            string version = parts[0] + "." + parts[1] + "." + parts[2];
            if (parts.Length == 4)
                version += "." + parts[3];
            return new Version(version);
            #endregion

        }

        //for update dot net
        private static Int32 Get45PlusFromRegistry()
        {
            try
            {
                using (RegistryKey ndpKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\NET Framework Setup\\NDP\\v4\\Full\\"))
                {
                    if (ndpKey != null && ndpKey.GetValue("Release") != null)
                    {
                        // A release below 378389 maps to non-numeric text; its parse throws and is
                        // caught, returning 0.
                        return Int32.Parse(CheckFor45PlusVersion((int)ndpKey.GetValue("Release")));
                    }
                    else
                    {
                        return 0;
                    }
                }
            }
            catch
            { return 0; }


        }

        // Checking the version using >= will enable forward compatibility.
        private static string CheckFor45PlusVersion(int releaseKey)
        {
            // Thresholds are checked from highest down, so the first match wins. For example,
            // 461000 misses 461808 and 461308 and returns "470".
            if (releaseKey >= 461808)
                return "472";
            else if (releaseKey >= 461308)
                return "471";
            else if (releaseKey >= 460798)
                return "470";
            else if (releaseKey >= 394802)
                return "462";
            else if (releaseKey >= 394254)
                return "461";
            else if (releaseKey >= 393295)
                return "460";
            else if (releaseKey >= 379893)
                return "452";
            else if (releaseKey >= 378675)
                return "451";
            else if (releaseKey >= 378389)
                return "450";
            // This code should never execute. A non-null release key should mean
            // that 4.5 or later is installed.
            return "No 4.5 or later version detected";

        }
    }
}
