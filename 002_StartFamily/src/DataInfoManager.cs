/*
 * Keeps one INI file, PCConfig.INI, in the process's current working directory, and reads and
 * writes its keys through the Windows profile-string functions in kernel32. DataInit fills
 * m_strDataDirectory and has to run before the other helpers, since each of them builds its
 * PCConfig.INI path by appending to that static field. GetConfig and ModifyConfig work only on the
 * BackupTime section, while IniReadValue and IniWriteValue take any section. IniReadValue1 reads
 * Config.INI from a folder the caller passes instead.
 */
using System;
using System.Text;
using System.IO;
using System.Runtime.InteropServices;

namespace StartFamily
{
    /// <summary>
    /// 相关配置文件管理类
    /// </summary>
    class DataInfoManager
    {
        /// <summary>
        /// 方法名称：GetUserDefaultUILanguage
        /// 方法描述：获得当前系统登录用户的语言 ID
        /// </summary>
        /// <returns>System.Int32;返回0,失败;其他的登录用户的语言</returns>
        [System.Runtime.InteropServices.DllImport("kernel32.dll")]
        public static extern int GetUserDefaultUILanguage();

        #region WritePrivateProfileString
        /// <summary>
        /// 方法名称：WritePrivateProfileString
        /// 方法描述：写INI文件
        /// </summary>
        /// <param name="section">section:段落名</param>
        /// <param name="key">key:键名</param>
        /// <param name="val">val:数值</param>
        /// <param name="filepath">filepath:INI文件的完整的路径和名称。</param>
        /// <returns>System.Int64;非零表示成功，零表示失败</returns>
        [DllImport("kernel32")]
        public static extern long WritePrivateProfileString(string section, string key, string val, string filepath);
        #endregion

        #region GetPrivateProfileString
        /// <summary>
        /// 方法名称：GetPrivateProfileString
        /// 方法描述：取得INI文件中要查询键值的参数值的方法
        /// </summary>
        /// <param name="section">section:INI段落名称</param>
        /// <param name="key">Key:INI段落中的键名</param>
        /// <param name="def">默认值</param>
        /// <param name="retval">指定长度的缓冲区值</param>
        /// <param name="size">retval缓冲区长度</param>
        /// <param name="filePath">filePath:INI文件的完整的路径和名称。</param>
        /// <returns>System.Int32,返回值表示复制到retval 缓冲区的实际字节数，
        /// 该数目不包括那些因为没有找到指名的key名而复制的缺省字符的个数</returns>
        [DllImport("kernel32")]
        public static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retval, int size, string filePath);
        #endregion        

        #region 工作数据信息初始化
        /// <summary>
        /// 工作数据目录
        /// </summary>
        public static string m_strDataDirectory = "";
        /// <summary>
        /// 工作数据信息初始化
        /// </summary>
        public static void DataInit()
        {
            #region 物理文件夹

            // This is the working directory, not the executable's folder, so launching from
            // another folder moves every INI path built here.
            m_strDataDirectory = Directory.GetCurrentDirectory();
            if (!Directory.Exists(m_strDataDirectory))
            {
                Directory.CreateDirectory(m_strDataDirectory);
            }
            #endregion
        }
        #endregion

        #region 配置文件信息
        /// <summary>
        /// 根据描述从配置文件中得到备份时间配置信息（文件不存在时创建默认配置）
        /// </summary>
        /// <param name="strDesc">配置项的键名</param>
        /// <returns>返回配置信息</returns>
        public static string GetConfig(string strDesc)
        {
            // A null or empty key gives null, not the empty string that a missing key gives below.
            if (string.IsNullOrEmpty(strDesc))
            {
                return null;
            }

            // The path is built by plain concatenation, so if DataInit has not run, the field is
            // empty and the path becomes \PCConfig.INI at the root of the current drive.
            string strPath = DataInfoManager.m_strDataDirectory + "\\PCConfig.INI";
            // Only a missing file gets the defaults; an existing file without the section or key
            // is left as it is, and the read below then returns an empty string.
            if (!File.Exists(strPath))
            {
                string warr = "[BackupTime]";
                FileStream fstr = new FileStream(strPath, FileMode.Create, FileAccess.Write);
                StreamWriter swr = new StreamWriter(fstr);
                swr.WriteLine(warr);

                // With these defaults, reading AutoBackupStart on a freshly created file returns
                // "0" and AutoBackupEnd returns "24".
                warr = "AutoBackupStart=0";
                swr.WriteLine(warr);
                warr = "AutoBackupEnd=24";
                swr.WriteLine(warr);

                // Closing the writer flushes the three lines before the read below, and it also
                // closes fstr.
                swr.Close();
                fstr.Close();
            }
            StringBuilder temp = new StringBuilder(500);
            // A missing key copies the empty default, longer values are cut to fit the
            // 500-character buffer, and the returned count is ignored.
            GetPrivateProfileString("BackupTime", strDesc, "", temp, 500, strPath);
            return temp.ToString();
        }

        /// <summary>
        /// 根据描述修改配置文件中的备份时间配置信息
        /// </summary>
        /// <param name="strDesc">配置项的键名</param>
        /// <param name="BackupTime">每日服务器自动打包备份或清档时的时间点\r\n
        /// 小时 整数 立即打包或清档修改为00，不打包清档修改为24\r\n分钟 00|05|10|15|20|25|30|35|40|45|50|55\r\n
        /// 清档模式只能在24小时的中间1任意个整点</param>
        public static void ModifyConfig(string strDesc, string BackupTime)
        {
            // If either argument is empty, nothing is written, so a key cannot be cleared through
            // this method.
            if (string.IsNullOrEmpty(strDesc) || string.IsNullOrEmpty(BackupTime))
            {
                return;
            }

            // The file that GetConfig reads.
            string strPath = DataInfoManager.m_strDataDirectory + "\\PCConfig.INI";
            // Unlike GetConfig, this does not write the defaults first; the API adds the file,
            // section or key as needed, and its result is ignored.
            WritePrivateProfileString("BackupTime", strDesc, BackupTime, strPath);
        }
        #endregion

        #region 配置文件信息
        /// <summary>
        /// 向配置文件写入指定段落和键的值
        /// </summary>
        /// <param name="Section">段落名</param>
        /// <param name="Key">键名</param>
        /// <param name="Value">数值</param>
        public static void IniWriteValue(string Section, string Key, string Value)
        {
            string path = DataInfoManager.m_strDataDirectory + "\\PCConfig.INI";
            // This writes to the same file as GetConfig but to any section, and the success value
            // is dropped.
            DataInfoManager.WritePrivateProfileString(Section, Key, Value, path);
        }

        /// <summary>
        /// 从配置文件读取指定段落和键的值
        /// </summary>
        /// <param name="Section">段落名</param>
        /// <param name="Key">键名</param>
        /// <returns>返回配置信息</returns>
        public static string IniReadValue(string Section, string Key)
        {
            string path = DataInfoManager.m_strDataDirectory + "\\PCConfig.INI";
            StringBuilder temp = new StringBuilder(500);
            // No default file is created here, so a missing file or key gives an empty string.
            DataInfoManager.GetPrivateProfileString(Section, Key, "", temp, 500, path);
            return temp.ToString();
        }

        /// <summary>
        /// 从指定路径下的配置文件读取指定段落和键的值
        /// </summary>
        /// <param name="path">文件所在路径</param>
        /// <param name="Section">段落名</param>
        /// <param name="Key">键名</param>
        /// <returns>返回配置信息</returns>
        public static string IniReadValue1(string path, string Section, string Key)
        {
            // The file name is appended to the caller's folder, for example C:\App becomes
            // C:\App\Config.INI.
            path += "\\Config.INI";
            StringBuilder temp = new StringBuilder(500);
            DataInfoManager.GetPrivateProfileString(Section, Key, "", temp, 500, path);
            return temp.ToString();
        }

        /// <summary>
        /// 判断工作目录下的配置文件是否存在
        /// </summary>
        /// <param name="fileName">文件名</param>
        public static bool ExistINIFile(string fileName)
        {
            // fileName is taken relative to the data directory, so DataInit must have run for the
            // check to look in the right place.
            string path = DataInfoManager.m_strDataDirectory + "\\" + fileName;
            return File.Exists(path);
        }
        #endregion
    }
}
