extern alias StartFamilyExe;
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;
using Launcher = StartFamilyExe::StartFamily.DataInfoManager;

namespace EvreVo.Tests
{
    public class AutoStartTests
    {
        /// <summary>
        /// Autostart copies the launcher to Documents\EvreVo and writes its startpath; the
        /// shortcut helpers make, find and read shortcuts; the Run key is set and removed.
        /// </summary>
        [Fact]
        public void AutoStartCopiesTheLauncherAndManagesShortcuts()
        {
            string home = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/EvreVo";
            bool bExisted = Directory.Exists(home);
            AutoStartClass.SetMeAutoStart(true);
            Assert.True(File.Exists(home + "/StartFamily.exe"));
            Launcher.m_strDataDirectory = home;
            Assert.Equal(Application.ExecutablePath, Launcher.IniReadValue("Param", "startpath"));
            if (!bExisted)
            {
                Directory.Delete(home, true);
            }

            string startup = Service.NewFolder(), target = Path.Combine(startup, "StartFamily.exe");
            Assert.True(AutoStartClass.CreateShortcut(startup, AutoStartClass.QuickName, target, "Evrevo"));
            Assert.Single(AutoStartClass.GetQuickFromFolder(startup, target));
            Assert.Equal(target, AutoStartClass.GetAppPathFromQuick(Path.Combine(startup, "EvrevoClient.lnk")));
            Assert.Empty(AutoStartClass.GetQuickFromFolder(startup, "/other.exe"));
            AutoStartClass.CreateDesktopQuick(startup, "Desk", target);
            AutoStartClass.CreateDesktopQuick(startup, "Desk", target);
            Assert.False(File.Exists(Path.Combine(startup, "Desk.lnk")));
            Assert.Single(Directory.GetFiles(startup, "*.lnk"));

            AutoStartClass.SetAutoRun(target, "EvreVoTest", true);
            Assert.Equal(target, Registry.LocalMachine.CreateSubKey(@"SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run\").GetValue("EvreVoTest"));
            AutoStartClass.SetAutoRun(target, "EvreVoTest", false);
            Assert.Null(Registry.LocalMachine.CreateSubKey(@"SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run\").GetValue("EvreVoTest"));
            Assert.Throws<Exception>(() => AutoStartClass.SetAutoRun("", "EvreVoTest", true));

            // Started from its own folder it is no autostart; from another working folder it is.
            string cwd = Environment.CurrentDirectory;
            Assert.False(AutoStartClass.IsAutoRun(target, "EvreVoTest"));
            Environment.CurrentDirectory = startup;
            Assert.True(AutoStartClass.IsAutoRun(target, "EvreVoTest"));
            Environment.CurrentDirectory = cwd;
            Directory.Delete(startup, true);
        }

        /// <summary>
        /// StartFamily.exe starts the program named by its PCConfig.INI after writing
        /// startmini=True, which the main window then reads to start minimized; no program, nothing.
        /// </summary>
        [Fact]
        public void LauncherStartsTheProgramWhichStartsMinimized()
        {
            string folder = Service.NewFolder(), marker = Path.Combine(folder, "started");
            File.Copy(Path.Combine(Service.Dir, "StartFamily.exe"), Path.Combine(folder, "StartFamily.exe"));
            string program = Path.Combine(folder, "program.sh");
            File.WriteAllText(program, "#!/bin/sh\ntouch '" + marker + "'\n");
            Process.Start("chmod", "+x " + program).WaitForExit();

            RunLauncher(folder, "[Param]\r\nstartpath=" + folder + "/missing.sh\r\n");
            Assert.DoesNotContain("startmini", File.ReadAllText(Path.Combine(folder, "PCConfig.INI")));
            RunLauncher(folder, "[Param]\r\nstartpath=\r\n");
            Assert.DoesNotContain("startmini", File.ReadAllText(Path.Combine(folder, "PCConfig.INI")));

            RunLauncher(folder, "[Param]\r\nstartpath=" + program + "\r\n");
            Service.WaitFor(() => File.Exists(marker));
            string cwd = Environment.CurrentDirectory;
            Environment.CurrentDirectory = folder;
            DataInfoManager.DataInit();
            Assert.Equal("True", DataInfoManager.IniReadValue("Param", "startmini"));
            using (MainForm form = new MainForm())
            {
                Assert.Equal(FormWindowState.Minimized, form.WindowState);
            }
            Environment.CurrentDirectory = cwd;
            DataInfoManager.DataInit();
            Directory.Delete(folder, true);
        }

        private static void RunLauncher(string folder, string ini)
        {
            File.WriteAllText(Path.Combine(folder, "PCConfig.INI"), ini);
            ProcessStartInfo start = new ProcessStartInfo(Path.Combine(folder, "StartFamily.exe")) { WorkingDirectory = folder, UseShellExecute = false };
            // Where the README's command finds the kernel32 stand-in.
            start.EnvironmentVariables["LD_LIBRARY_PATH"] = Service.Dir;
            Process launcher = Process.Start(start);
            Assert.True(launcher.WaitForExit(30000));
        }
    }
}
