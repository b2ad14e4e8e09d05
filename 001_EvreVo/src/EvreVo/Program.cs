/*
 * Prepares and starts the desktop client on Windows. Main first adds inbound allow rules to
 * Windows Firewall for the companion executables in the startup folder, but only when the firewall
 * is on. It then uses a named mutex so that only one instance runs. Next it loads settings, turns
 * on logging, starts the server and request managers, and picks a MAC address and its IP. Finally
 * it opens MainForm. The firewall manager comes from the static initializer, so it exists before
 * Main runs; if it is null, the whole firewall step is skipped.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using NetFwTypeLib;
using System.IO;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.DirectoryServices;
using System.Management;
namespace EvreVo
{
    static class Program
    {
        /// <summary>
        /// The static field keeps the single-instance mutex referenced for the life of the process,
        /// while the message loop runs.
        /// </summary>
        public static Mutex Run;
        #region 静态字段
        const string CLSID_FIREWALL_MANAGER = "{304CE942-6E39-40D8-943A-B913C40C9CD4}";
        /// <summary>
        /// This runs before Main. It is null when the firewall COM class cannot be created, and
        /// Main relies on that.
        /// </summary>
        static INetFwMgr netFwMgr = GetFirewallManager();
        #endregion

        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            try
            {
                // When netFwMgr is null, this throws into the outer catch, so no rules are added
                // and startup goes on.
                if (netFwMgr.LocalPolicy.CurrentProfile.FirewallEnabled)
                {
                    string ExePath = Application.StartupPath;
                    string appEmcPath = ExePath +"\\emclient.exe";
                    string appHistorPath =  ExePath + "\\histor.exe";
                    string appServerPath = ExePath +  "\\server_recv.exe";
                    string appUsnReporterPath = ExePath +  "\\usnreporter.exe";
                    string appM2MPath = ExePath +  "\\m2m.exe";
                    string appPcapDaemonPath =ExePath +  "\\pcapDaemon.exe";
                    // Each rule is added in its own try so that one failure does not stop the
                    // rest. Failures are ignored.
                    try { NetFwInPolicyAddApps("emclient", appEmcPath); } catch (Exception) { }
                    try { NetFwInPolicyAddApps("m2m", appM2MPath); } catch (Exception) { }
                    try { NetFwInPolicyAddApps("histor", appHistorPath); } catch { }
                    try { NetFwInPolicyAddApps("server_recv", appServerPath); } catch { }
                    try { NetFwInPolicyAddApps("usnreporter", appUsnReporterPath); } catch { }
                    try { NetFwInPolicyAddApps("pcapDaemon", appPcapDaemonPath); } catch { }
                }
            }
            catch (Exception) { }
            bool IsCreate = false;
            // IsCreate is false when another process already holds this name. Only the first
            // instance gets past this check.
            Run = new Mutex(true, "海康云智存", out IsCreate);
            if (IsCreate == false)
            {
                // A second instance only shows this warning, and Main then returns without opening
                // a form.
                DorderixMessage.ShowWarningMessageBox("海康云智存客户端正在运行！", "海康云智存", DorderixMessageBoxButtons.OK);
            }
            else
            {
                // Settings must be loaded before the Log key can be read. Without the key the log
                // is on.
                DataInfoManager.DataInit();
                string Log = DataInfoManager.IniReadValue("Param", "Log");
                //开启日志
                if (Log == "True" || string.IsNullOrEmpty(Log))
                {
                    RuntimeLog.Enable(true);
                }
                //获取应用程序当前的工作目录
                String InitialDirectory = Directory.GetCurrentDirectory();
                //设置当前目录
                Directory.SetCurrentDirectory(InitialDirectory);

                // The server, the request layer and the MAC lookup all run after DataInit, so they
                // can read the loaded settings.
                ManagerServer.StartServer();
                RequestManager.RequestInit();
                string mac1 = WinApi.GetMAC();
                string wiremac = WinApi.GetwireMacs();
                RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, "有线mac" + mac1 + "  无线mac" + wiremac, false, "business");
                // If GetMAC returns empty, the value from GetwireMacs is used instead.
                if (String.IsNullOrEmpty(mac1))
                {
                    mac1 = wiremac;
                }

                // The IP lookup runs even when both MAC values were empty.
                DataInfoManager.IP = WinApi.GetMacsByNetworkInterface(mac1);
                if (!string.IsNullOrEmpty(mac1))
                {
                    DataInfoManager.lativemac = mac1;
                    ServerMsg.MAC = mac1;
                    RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, mac1, false, "business");
                }
                //添加的为在启动界面后每个函数之间的延时
                #region 添加部分
                if (AESCode.GetTimesFromini())
                {
                    // When GetTimesFromini is true, the delay between startup steps is 50 rather
                    // than 100.
                    DataInfoManager.welcometime = 50;
                }
                else
                {
                    DataInfoManager.welcometime = 100;
                }
                #endregion

                MainForm mainForm = new MainForm();
                mainForm.StartPosition = FormStartPosition.CenterScreen;
                // This blocks until the main form closes, and then Main ends.
                Application.Run(mainForm);
                return;
            }

        }

        static INetFwMgr GetFirewallManager()
        {
            try
            {
                // HNetCfg.FwMgr is the ProgID of CLSID_FIREWALL_MANAGER. Where COM is missing,
                // looking it up throws into the catch below; creating a class found by CLSID
                // there would abort the runtime instead.
                Type objectType = Type.GetTypeFromProgID("HNetCfg.FwMgr");
                return Activator.CreateInstance(objectType) as INetFwMgr;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Returns quietly when the name or path is empty, or when the file is missing. It works
        /// through the older FwMgr API on the current profile, not through the FwPolicy2 rules that
        /// Main uses.
        /// </summary>
        public static void NetFwAddApps(string name, string executablePath)
        {
            if (string.IsNullOrEmpty(executablePath) || string.IsNullOrEmpty(name))
            {
                return;
            }
            if (!File.Exists(executablePath))
            {
                return;
            }
            INetFwMgr mgr = (INetFwMgr)Activator.CreateInstance(Type.GetTypeFromProgID("HNetCfg.FwMgr"));
            INetFwAuthorizedApplication app = (INetFwAuthorizedApplication)Activator.CreateInstance(Type.GetTypeFromProgID("HNetCfg.FwAuthorizedApplication"));
            app.Name = name;
            app.ProcessImageFileName = executablePath;
            app.Enabled = true;
            // The app is added first. The loop then checks the collection by reference, and the
            // app is added again only when no entry matches.
            mgr.LocalPolicy.CurrentProfile.AuthorizedApplications.Add(app);
            bool isHave = false;
            foreach (INetFwAuthorizedApplication authorizedApplication in mgr.LocalPolicy.CurrentProfile.AuthorizedApplications)
            {
                if (app == authorizedApplication)
                {
                    isHave = true;
                    break;
                }
            }
            if (!isHave) mgr.LocalPolicy.CurrentProfile.AuthorizedApplications.Add(app);
        }

        /// <summary>
        /// Builds an inbound allow rule for one executable and adds it to FwPolicy2 unless a rule
        /// for that path already exists. If a COM class cannot be created, this throws to the
        /// caller, and Main catches it.
        /// </summary>
        public static void NetFwInPolicyAddApps(string name, string executablePath)
        {
            INetFwPolicy2 fwPolicy2 = (INetFwPolicy2)Activator.CreateInstance(Type.GetTypeFromProgID("HNetCfg.FwPolicy2"));
            INetFwRule r = (INetFwRule)Activator.CreateInstance(Type.GetTypeFromProgID("HNetCfg.FWRule"));

            r.Name = name;
            r.Description = "海康云智存";
            r.Grouping = "海康云智存";
            r.ApplicationName = executablePath;
            r.InterfaceTypes = "ALL";
            // 256 is the firewall API value for any protocol, so the rule is not limited to TCP or
            // UDP.
            r.Protocol = 256;
            r.Direction = NET_FW_RULE_DIRECTION_.NET_FW_RULE_DIR_IN;
            r.Action = NET_FW_ACTION_.NET_FW_ACTION_ALLOW;
            r.Enabled = true;
            try
            {
                bool isExit = false;
                // Only ApplicationName is compared. Any existing rule for the same path blocks the
                // add, whatever its name, direction or action. Running this again therefore does
                // not create duplicates.
                foreach (INetFwRule r1 in fwPolicy2.Rules)
                {
                    if (r.ApplicationName == r1.ApplicationName)
                    {
                        isExit = true;
                        break;
                    }
                }
                if (!isExit)
                    fwPolicy2.Rules.Add(r);
            }
            catch (Exception)
            { }
        }
    }

}
