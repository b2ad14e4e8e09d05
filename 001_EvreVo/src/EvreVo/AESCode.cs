using System;
using System.Security.Cryptography;
using System.Text;
using System.IO;
using System.Windows.Forms;
using WebRequestAPP;

namespace EvreVo
{
    class AESCode
    {
        //密匙
        public static String Key = "YOUR_AES_KEY_16B";
        //解密返回字符串
        public static string Decrypt(byte[] toEncryptArray, string key)
        {
            try
            {
                if (string.IsNullOrEmpty(key) || toEncryptArray == null)
                {
                    return string.Empty;
                }
                byte[] keyArray = System.Text.Encoding.UTF8.GetBytes(key);
                RijndaelManaged rDel = new RijndaelManaged();
                rDel.Key = keyArray;
                rDel.Mode = CipherMode.ECB;
                rDel.Padding = PaddingMode.Zeros;
                ICryptoTransform cTransform = rDel.CreateDecryptor();
                byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
                return System.Text.Encoding.UTF8.GetString(resultArray);
            }
            catch (Exception e)
            {
                RuntimeLog.WriteLine(RuntimeLog.LogType.Exception, e.ToString(), false, "business");
            }
            return string.Empty;
        }
        /// <summary>
        /// 使用密钥加密字符串
        /// </summary>
        /// <param name="toEncrypt">字符串</param>
        /// <param name="key">密钥</param>
        /// <returns></returns>
        public static string Encrypt(string toEncrypt, string key)
        {
            byte[] keyArray = System.Text.Encoding.UTF8.GetBytes(key);
            byte[] toEncryptArray = System.Text.Encoding.UTF8.GetBytes(toEncrypt);
            RijndaelManaged rDel = new RijndaelManaged();
            rDel.Key = keyArray;
            rDel.Mode = CipherMode.ECB;
            rDel.Padding = PaddingMode.PKCS7;
            ICryptoTransform cTransform = rDel.CreateEncryptor();
            byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
            return Convert.ToBase64String(resultArray, 0, resultArray.Length);
        }
        //根据指定ini文件路径解析出ini信息，解密后读取mac信息
        public static string GetStringFromini()
        {
            string serial = "";
            try
            {
                string startPath = Application.StartupPath + "\\DEV_INFO.ini";
                FileStream fs = new FileStream(startPath, FileMode.OpenOrCreate, FileAccess.Read);
                //前端 限制ini文件 总长度 1024byte;
                Byte[] buffer = new Byte[1048];
                int readbels = fs.Read(buffer, 0, buffer.Length);
                int padsize = 0;
                int yu = readbels % 16;//解密前端有个16位填充数据
                padsize = readbels + (16 - yu);
                fs.Close();
                //readbels >0   readbels+16-yu (整个数据块长度)< 1048
                if (readbels > 0 && padsize < 1048)
                {
                    byte[] btmp = new byte[padsize];
                    Array.Copy(buffer, btmp, padsize);
                    string str = AESCode.Decrypt(btmp, AESCode.Key);
                    RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, "转译后的设备ini文件信息：" + str, false, "business");
                    if (string.IsNullOrEmpty(str))
                    {
                        return string.Empty;
                    }
                    int find = str.IndexOf("{");
                    int last = str.IndexOf("}");
                    if (last > find)
                    {
                        string str1 = str.Substring(find, last - find + 1);
                        str1 = str1.Replace("{", "").Replace("}", "");
                        string[] strs = str1.Split(',');
                        //序列号判断
                        for (int i = 0; i < strs.Length; i++)
                        {
                            if (strs[i].Contains("\"serial\""))
                            {
                                if (strs[i].Contains(":"))
                                {
                                    string[] strli = strs[i].Split(new string[] { "\":" }, StringSplitOptions.None);
                                    if (strli.Length == 2)
                                    {
                                        string strSN = strli[1].Replace("\"", "").Replace("-", "").Replace(":", "").Trim();
                                        if (strSN == "000000000")
                                        {
                                            return "";
                                        }
                                    }
                                }
                                break;
                            }
                        }
                        for (int i = 0; i < strs.Length; i++)
                        {
                            if (strs[i].Contains("\"mac\""))
                            {
                                if (strs[i].Contains(":"))
                                {
                                    string[] strli = strs[i].Split(new string[] { "\":" }, StringSplitOptions.None);
                                    if (strli.Length == 2)
                                    {
                                        serial = strli[1].Replace("\"", "").Replace("-", "").Replace(":", "").Trim();
                                    }
                                }
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }
            return serial;
        }
        //根据ini文件路径读取registered值是否为1
        public static bool GetTimesFromini()
        {
            bool isRegister = false;
            try
            {
                string startPath = System.Windows.Forms.Application.StartupPath + "\\DEV_INFO.ini";
                FileStream fs = new FileStream(startPath, FileMode.OpenOrCreate, FileAccess.Read);
                //前端 限制ini文件 总长度 1024byte;
                Byte[] buffer = new Byte[1048];
                int readbels = fs.Read(buffer, 0, buffer.Length);
                int padsize = 0;
                int yu = readbels % 16;//解密前端有个16位填充数据
                padsize = readbels + (16 - yu);
                fs.Close();
                //readbels >0   readbels+16-yu (整个数据块长度)< 1048
                if (readbels > 0 && padsize < 1048)
                {
                    byte[] btmp = new byte[padsize];
                    Array.Copy(buffer, btmp, padsize);
                    string str = AESCode.Decrypt(btmp, AESCode.Key);
                    RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, "转译后的设备ini文件信息：" + str, false, "business");
                    if (string.IsNullOrEmpty(str))
                    {
                        return isRegister;
                    }
                    int find = str.IndexOf("{");
                    int last = str.IndexOf("}");
                    if (last > find)
                    {
                        string str1 = str.Substring(find, last - find + 1);
                        str1 = str1.Replace("{", "").Replace("}", "");
                        string[] strs = str1.Split(',');
                        //注册状态判断
                        for (int i = 0; i < strs.Length; i++)
                        {
                            if (strs[i].Contains("\"registered\""))
                            {
                                if (strs[i].Contains(":"))
                                {
                                    string[] strli = strs[i].Split(new string[] { "\":" }, StringSplitOptions.None);
                                    if (strli.Length == 2)
                                    {
                                        string strSN = strli[1].Replace("\"", "").Replace("-", "").Replace(":", "").Trim();
                                        if (strSN == "1")
                                        {
                                            return true;
                                        }
                                    }
                                }
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }
            return isRegister;
        }
        /// <summary>
        /// 获取本地端口
        /// </summary>
        public static void GetPortFromini()
        {
            int tmpport = 0;
            int tmphttpsport = 0;
            try
            {
                string startPath = System.Windows.Forms.Application.StartupPath + "\\portCfg.txt";
                FileStream fs = new FileStream(startPath, FileMode.OpenOrCreate, FileAccess.Read);
                Byte[] buffer = new Byte[1048];
                int readbels = fs.Read(buffer, 0, buffer.Length);
                fs.Close();
                if (readbels > 0 && readbels < 1048)
                {
                    byte[] fileBytes = new byte[readbels + 1];
                    Array.Copy(buffer, fileBytes, readbels);
                    string strFileContent = System.Text.Encoding.Default.GetString(fileBytes);
                    if (!string.IsNullOrEmpty(strFileContent))
                    {
                        RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, "获取端口号：" + strFileContent, false, "business");
                        if (strFileContent.Contains("Listen") && strFileContent.Contains("ListenSecure"))
                        {
                            string strTrim = strFileContent.Trim().Replace("{", "").Replace("}", "");
                            string[] sArray = strTrim.Split(',');
                            if (sArray.Length == 2)
                            {        
                                for (int i = 0; i < sArray.Length; i++)
                                {
                                    if (sArray[i].Contains("\"Listen\""))
                                    {
                                        string[] sArray1 = sArray[i].Split(':');
                                        if (sArray1.Length == 2)
                                        {
                                            string strport = sArray1[1].Trim().Replace("\r\n", "").Replace("\0","");
                                            RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, "获取端口号port：" + strport, false, "business");
                                            tmpport = int.Parse(strport);
                                        }
                                    }
                                    else if (sArray[i].Contains("ListenSecure"))
                                    {
                                        string[] sArray2 = sArray[i].Split(':');
                                        if (sArray2.Length == 2)
                                        {
                                            string strsecport = sArray2[1].Trim().Replace("\r\n", "").Replace("\0", "");
                                            RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, "获取端口号shttpsport：" + strsecport, false, "business");
                                            tmphttpsport = int.Parse(strsecport);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    
                }
            }
            catch (Exception ex)
            {
            }
            if (tmpport == 0)
            {
                tmpport = 80;
            }
            if (tmphttpsport == 0)
            {
                tmphttpsport = 20443;
            }
            HttpUtility.InitServer("127.0.0.1", tmphttpsport, tmpport);//设置本地ip 端口
            ThreadManager.InitThreadManagerIP("127.0.0.1", tmphttpsport);
        }
    }
}
