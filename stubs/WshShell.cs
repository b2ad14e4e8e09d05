// Stand-in for the Windows Script Host shell (COM class IWshRuntimeLibrary.WshShell), which
// can't be had here: CreateShortcut gives a shortcut that reads back an existing file, and Save
// writes its properties to the file as "Name=value" lines.
using System.Collections.Generic;
using System.IO;

namespace IWshRuntimeLibrary
{
    public class WshShell
    {
        public object CreateShortcut(string PathLink)
        {
            return new WshShortcut(PathLink);
        }
    }

    public class WshShortcut : IWshShortcut
    {
        private readonly Dictionary<string, string> m_values = new Dictionary<string, string>();

        public WshShortcut(string strPath)
        {
            FullName = strPath;
            if (File.Exists(strPath))
            {
                foreach (string line in File.ReadAllLines(strPath))
                {
                    int n = line.IndexOf('=');
                    if (n > 0) m_values[line.Substring(0, n)] = line.Substring(n + 1);
                }
            }
        }

        private string Get(string strName)
        {
            string strValue;
            return m_values.TryGetValue(strName, out strValue) ? strValue : "";
        }

        public string FullName { get; private set; }
        public string Description { get { return Get("Description"); } set { m_values["Description"] = value; } }
        public string IconLocation { get { return Get("IconLocation"); } set { m_values["IconLocation"] = value; } }
        public string TargetPath { get { return Get("TargetPath"); } set { m_values["TargetPath"] = value; } }
        public int WindowStyle { get { int n; return int.TryParse(Get("WindowStyle"), out n) ? n : 1; } set { m_values["WindowStyle"] = value.ToString(); } }
        public string WorkingDirectory { get { return Get("WorkingDirectory"); } set { m_values["WorkingDirectory"] = value; } }

        public void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> item in m_values)
            {
                lines.Add(item.Key + "=" + item.Value);
            }
            File.WriteAllLines(FullName, lines);
        }
    }
}
