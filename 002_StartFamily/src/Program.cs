/*
 * Launches the program whose path is stored under Param/startpath in PCConfig.INI, after setting
 * startmini to True there, and then exits; if there is no path, the file is missing, or any
 * exception occurs, Main simply returns.
 */
using System;
using System.IO;

namespace StartFamily
{
    class Program
    {
        static void Main(string[] args)
        {
            try
            {
                DataInfoManager.DataInit();

                string startpath = DataInfoManager.IniReadValue("Param", "startpath");
                if (!string.IsNullOrEmpty(startpath))
                {
                    if (File.Exists(startpath))
                    {
                        // The flag is written to disk before the new process starts.
                        DataInfoManager.IniWriteValue("Param", "startmini", "True");
                        System.Diagnostics.Process p = new System.Diagnostics.Process();
                        p.StartInfo.FileName = startpath;
                        p.Start();
                        Environment.Exit(0);
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
