using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using System.Security.Principal;

namespace EvreVo
{
    class AutoStartClass
    {

        private AutoStartClass()
        {
        }
        public static void SetAutoRun(string strAppPath, string strAppName, bool bIsAutoRun)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(strAppPath) || string.IsNullOrWhiteSpace(strAppName))
                {
                    throw new Exception("应用程序路径或名称为空！");
                }
                Microsoft.Win32.RegistryKey local = Microsoft.Win32.Registry.LocalMachine;
                Microsoft.Win32.RegistryKey runKey = local.CreateSubKey(@"SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run\");
                if (bIsAutoRun)
                {
                    runKey.SetValue(strAppName, strAppPath);
                }
                else
                {
                    if (runKey.GetValue(strAppName) != null)
                    {
                        runKey.DeleteValue(strAppName);
                    }
                }
                runKey.Close();
                local.Close();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }
        public static bool IsAutoRun(string strAppPath, string strAppName)
        {
            try
            {
                string[] cmdArgs = System.Environment.GetCommandLineArgs();
                string curPath = System.Environment.CurrentDirectory;
                string basePath = System.IO.Path.GetDirectoryName(System.AppDomain.CurrentDomain.BaseDirectory);
                RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, "curPath=" + curPath + "  basePath=" + basePath + "cmdArgs=" + cmdArgs + "   cmdArgschangdu=" + cmdArgs.Length, false, "business");
                if (curPath == basePath)
                {
                    //是路径启动 ，不自启动
                    return false;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
            return true;
        }
        /// <summary>
        /// 获取当前用户启动文件夹的路径
        /// </summary>
        public static string systemStartPath
        {
            get
            {
                return Environment.GetFolderPath(System.Environment.SpecialFolder.Startup);//获取启动文件夹
            }
        }
        /// <summary>
        /// 获取当前运行程序
        /// </summary>
        public static string appAllPath
        {
            get
            {
                return System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;
            }
        }
        public static string desktopPath
        {
            get
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);//获取桌面文件夹
            }
        }
        /// <summary>
        /// 开机自启动名词
        /// </summary>
        public static string QuickName = "EvrevoClient";

        public static string MoveStart()
        {
            string fpath = "";
            try
            {
                //当前运行指定路径
                string soursePath = System.IO.Directory.GetCurrentDirectory() + @"\StartFamily.exe";
                string appfilepath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\EvreVo";
                fpath = appfilepath;
                if (System.IO.File.Exists(soursePath))
                {
                    if (!System.IO.Directory.Exists(appfilepath))
                    {
                        System.IO.Directory.CreateDirectory(appfilepath);
                    }
                    System.IO.File.Copy(soursePath, appfilepath + @"\StartFamily.exe", true);
                    string inipath = appfilepath + @"\PCConfig.INI";
                    // The client's own file: where a runtime hosts it, the process's main module is
                    // the runtime instead.
                    WinApi.WritePrivateProfileString("Param", "startpath", System.Windows.Forms.Application.ExecutablePath, inipath);
                    return appfilepath + @"\StartFamily.exe";
                }
                else
                {
                    if (System.IO.File.Exists(appfilepath + @"\StartFamily.exe"))
                    {
                        return appfilepath + @"\StartFamily.exe";
                    }
                }
            }
            catch (Exception ex)
            {
                RuntimeLog.WriteLine(RuntimeLog.LogType.Exception, ex.ToString(), false, "business");
            }
            return "";
        }
        /// <summary>
        /// 开启关闭开机自启动
        /// </summary>
        /// <param name="onOff"></param>
        public static void SetMeAutoStart(bool onOff = true)
        {
            try
            {
                //程序路径
                string appPath = MoveStart();
                //运行路径如果usb 存放使用绝对路径
                if (string.IsNullOrEmpty(appPath))
                {
                    //绝对路径
                    string appfilepath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\EvreVo\StartFamily.exe";
                    if (File.Exists(appfilepath))
                    {
                        appPath = appfilepath;
                    }
                }
                RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, "开始进行设置开启自启动", false, "business");
                RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, "开机自启动路径" + appPath, false, "business");
                if (onOff)//开启自启动
                {
                    //设置指定路径的开机启动
                    if (!string.IsNullOrEmpty(appPath))
                    {
                        List<string> strlist = AutoStartClass.GetQuickFromFolder(systemStartPath, appPath);
                        if (strlist.Count >= 2)
                        {
                            for (int i = 1; i < strlist.Count; i++)
                            {
                                AutoStartClass.DeleteFile(strlist[i]);
                            }
                        }
                        else if (strlist.Count < 1)
                        {
                            AutoStartClass.CreateShortcut(systemStartPath, QuickName, appPath, "Evrevo");
                        }
                    }
                    RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, "设置开启自启动1", false, "business");
                }
                else
                {
                    //设置指定路径的开机启动
                    if (!string.IsNullOrEmpty(appPath))
                    {
                        List<string> strlist = GetQuickFromFolder(systemStartPath, appPath);
                        RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, "自启动程序次数" + strlist.Count, false, "business");
                        if (strlist.Count > 0)
                        {
                            for (int i = 0; i < strlist.Count; i++)
                            {
                                AutoStartClass.DeleteFile(strlist[i]);
                                RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, "删除自启动程序" + strlist[i], false, "business");
                            }
                        }
                    }
                    RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, "关闭自启动1", false, "business");
                }
            }
            catch (System.Exception ex)
            {
                RuntimeLog.WriteLine(RuntimeLog.LogType.Exception, ex.ToString(), false, "business");
            }
        }
        /// <summary>
        /// 根据可执行文件创建快捷方式
        /// </summary>
        /// <param name="directory">快捷方式存储路径</param>
        /// <param name="shortcutName">快捷方式文件名</param>
        /// <param name="targetPath">快捷方式目标程序文件路径</param>
        /// <param name="description">快捷方式描述</param>
        /// <param name="iconLocation">快捷方式图标文件路径</param>
        public static bool CreateShortcut(string directory, string shortcutName, string targetPath,
                                    string description = null, string iconLocation = null)
        {
            try
            {
                if (!Directory.Exists(directory))
                    Directory.CreateDirectory(directory);
                string shortcutPath = Path.Combine(directory, string.Format("{0}.lnk", shortcutName));
                IWshRuntimeLibrary.WshShell shell = new IWshRuntimeLibrary.WshShell();
                IWshRuntimeLibrary.IWshShortcut shortcut = (IWshRuntimeLibrary.IWshShortcut)shell.CreateShortcut(shortcutPath);
                //设置快捷方式的目标所在的位置(源程序完整路径)
                shortcut.TargetPath = targetPath;
                //应用程序的工作目录
                //当用户没有指定一个具体的目录时，快捷方式的目标应用程序将使用该属性所指定的目录来装载或保存文件。
                shortcut.WorkingDirectory = Path.GetDirectoryName(targetPath);
                //设置快捷方式的窗体状态
                //指定应用程序的初始窗体状态，初始窗体状态有三种，分别为Normal、Maximized、Minimized。
                shortcut.WindowStyle = 1;//Normal: 1,Maximized: 3,Minimized: 7
                //描述
                shortcut.Description = description;
                //快捷方式图标
                shortcut.IconLocation = string.IsNullOrWhiteSpace(iconLocation) ? targetPath : iconLocation;
                shortcut.Save();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// 获取文件夹中指向目标程序的快捷方式
        /// </summary>
        /// <param name="directory">快捷方式存储路径</param>
        /// <param name="targetPath">快捷方式目标程序文件路径</param>
        public static List<string> GetQuickFromFolder(string directory, string targetPath)
        {
            List<string> strlist = new List<string>();
            strlist.Clear();

            string str = null;
            //文件夹路径，获取文件夹下在指定后缀的文件名
            string[] filenames = Directory.GetFiles(directory, "*.lnk");
            if (filenames == null || filenames.Length < 1)
            {
                return strlist;
            }
            else
            {
                for (int i = 0; i < filenames.GetLength(0); i++)
                {
                    //快捷方式lnk 文件才能读取
                    str = GetAppPathFromQuick(filenames[i]);
                    if (str == targetPath)
                    {
                        strlist.Add(filenames[i]);
                    }
                }
                return strlist;
            }
        }
        /// <summary>
        /// 根据快捷方式获取应用程序路径
        /// </summary>
        /// <param name="shortcutPath"></param>
        /// <returns></returns>
        public static string GetAppPathFromQuick(string shortcutPath)
        {
            if (File.Exists(shortcutPath))
            {
                IWshRuntimeLibrary.WshShell shell = new IWshRuntimeLibrary.WshShell();
                IWshRuntimeLibrary.IWshShortcut shortcut = (IWshRuntimeLibrary.IWshShortcut)shell.CreateShortcut(shortcutPath);

                return shortcut.TargetPath;
            }
            else
            {
                return "";
            }
        }


        /// <summary>
        /// 删除文件
        /// </summary>
        /// <param name="path"></param>
        public static void DeleteFile(string path)
        {
            System.IO.FileAttributes attr = System.IO.File.GetAttributes(path);
            if (attr == System.IO.FileAttributes.Directory)
            {
                System.IO.Directory.Delete(path, true);
            }
            else
            {
                System.IO.File.Delete(path);
            }
        }
        /// <summary>
        /// 创建桌面快捷方式已注册过将不再创建
        /// </summary>
        public static void CreateDesktopQuick(string desktopPath = "", string quickName = "", string appPath = "")
        {
            List<string> strlist = GetQuickFromFolder(desktopPath, appPath);
            if (strlist.Count < 1)
            {
                CreateShortcut(desktopPath, quickName, appPath, "软件描述");
            }
        }
    }
}
