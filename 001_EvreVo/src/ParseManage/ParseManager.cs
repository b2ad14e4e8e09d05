/*
 * Reads reply text from a device or server, written as JSON-like key/value text, and turns it into
 * stored settings and queued messages. It uses string searches and comma and colon splits instead
 * of a JSON library. ParseHttpBody is the entry point for finished WorkCmd objects: it picks a
 * branch by cmdType and actionType, calls a smaller parser, writes results into DataInfoManager
 * (storage path, version info, account status, access code, reboot requests), puts a result code
 * in cmd.errType and, in most branches, queues a MSG with MessageManager.AddMsg. The login, code
 * and directory parsers set cmd.nParsePos to the full reply length when they find a particular
 * key. Storage path replies pass through the two ParsePathList overloads in that order: the first
 * cuts disk_path entries out of the list, and the second pulls the path out of each entry. The
 * split-based parsers read a value only up to its first comma or colon, and several remove every
 * quote, brace and space before splitting.
 */
using EvreVo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Windows.Forms;
using System.Management;
using System.Text.RegularExpressions;
using System.IO;

namespace ParseManage
{
    public class ParseManager
    {
        private static Sysinfo newsysinfo = null;

        /// <summary>
        /// Finds the first occurrence of the quoted key anywhere in the text, at any nesting depth,
        /// and returns the text after the colon that follows it. With bString true the value is the
        /// text inside the next pair of quotes, or the body of an object when '{' comes right after
        /// the colon. With bString false it is the bare token up to the next comma, '}', space or
        /// end of text, with braces and spaces removed. Returns null for empty input, a missing
        /// key, a missing closing delimiter, or any exception thrown by the index arithmetic.
        /// </summary>
        public static string ParseKeyValue(string strKey, string strHttpResult, bool bString = true)
        {
            string strRet = null;

            if (string.IsNullOrEmpty(strKey) || string.IsNullOrEmpty(strHttpResult)) return strRet;
            // Wrapping the key in quotes keeps "code" from matching inside a longer key such as
            // "error_code", since the character before code there is an underscore, not a quote.
            strKey = "\"" + strKey + "\"";
            if (strHttpResult.Contains(strKey))
            {
                int nPos = strHttpResult.IndexOf(strKey);
                // Any exception in this block, such as an out-of-range index when no colon follows
                // the key, is swallowed by the catch below and leaves strRet null.
                try
                {
                    if (nPos > -1)
                    {
                        if (bString)
                        {
                            int nStartPos = 0;
                            int nEndPos = 0;
                            // nPos now holds the colon after the key; if there is none it is -1,
                            // and the IndexOf on the next line throws, which ends as a null
                            // result.
                            nPos = strHttpResult.IndexOf(':', nPos + strKey.Length);
                            nStartPos = strHttpResult.IndexOf('{', nPos);
                            // The value counts as an object only when '{' is one or two characters
                            // past the colon. In "a": { the brace is two past and is kept; a brace
                            // further on belongs to later text, so the quoted form is used
                            // instead.
                            if (nStartPos - nPos > 2) nStartPos = -1; 
                            if (nStartPos == -1)
                            {
                                // For a quoted value the result is the text between the first two
                                // quotes after the colon, so "name":"abc" gives abc. An unquoted
                                // number here picks up quoted text from further on in the reply
                                // instead.
                                nStartPos = strHttpResult.IndexOf('\"', nPos);
                                nEndPos = strHttpResult.IndexOf('\"', nStartPos + 1);                               
                            }
                            else
                            {
                                // An object value ends at the first '}' after its start, so for a
                                // nested object the text stops at the inner closing brace.
                                nEndPos = strHttpResult.IndexOf('}', nStartPos + 1);
                            }    
                            if (nEndPos == -1)
                            {
                                strRet = null;
                            }
                            else
                            {
                                // Worked example: in {"path":"a/b"} the key starts at 1, the colon
                                // is at 7 and the quotes are at 8 and 12, so Substring(9, 3) gives
                                // a/b.
                                strRet = strHttpResult.Substring(nStartPos + 1, nEndPos - nStartPos - 1);
                            }
                        }
                        else
                        {
                            // Worked example: in {"code": 3000} the colon is at 7, so nStartPos is
                            // 8. There is no comma and the '}' is at 13, so Substring(8, 5) gives
                            // " 3000", and the space removal below leaves 3000.
                            int nStartPos = strHttpResult.IndexOf(':', nPos + strKey.Length) + 1;
                            int nEndPos = strHttpResult.IndexOf(',', nStartPos + 1);
                            if (-1 == nEndPos)
                            {
                                nEndPos = strHttpResult.IndexOf('}', nStartPos + 1);
                                if (-1 == nEndPos)
                                {
                                    // The fallbacks run in order: comma, then closing brace, then
                                    // space, then the end of the text, so a value that ends the
                                    // reply with no delimiter is still returned.
                                    nEndPos = strHttpResult.IndexOf(' ', nStartPos + 1);
                                    if (-1 == nEndPos)
                                    {
                                        nEndPos = strHttpResult.Length;
                                    }
                                }
                            }
                            if (-1 == nEndPos)
                            {
                                strRet = null;
                            }
                            else
                            {
                                strRet = strHttpResult.Substring(nStartPos, nEndPos - nStartPos);
                                // Removing braces and spaces strips the space after the colon and
                                // any brace caught between the value and the next comma.
                                strRet = strRet.Replace("}", "");
                                strRet = strRet.Replace(" ", "");
                            }
                        }
                       
                    }

                }
                catch (Exception errInfo) { }
            }
           
            return strRet;
        }

        /// <summary>
        /// Returns the value of strParam from an a=1&amp;b=2 style string, or "" when the string is
        /// empty or no pair has that name. Pairs are split on '&amp;' and then on '='. The first
        /// pair whose name matches exactly, with case counting, wins. No URL decoding is done.
        /// </summary>
        public static string ParseGetHttpUrlParam(string strUrl, string strParam)
        {
            string strRet = "";

            if (!string.IsNullOrEmpty(strUrl))
            { 
                string[] strSplit = strUrl.Split('&');
                foreach(string str in strSplit)
                {
                    string[] strKeyValue = str.Split('=');
                    // Extra '=' pieces are joined back onto the value, so token=ab== with param
                    // token returns ab== rather than ab.
                    if (strKeyValue.Length > 2)
                    {
                        for (int i = 2; i < strKeyValue.Length; i++)
                        {
                            strKeyValue[1] += "=";
                            strKeyValue[1] += strKeyValue[i];
                        }
                    }
                    if (strKeyValue[0] == strParam)
                    {
                        strRet = strKeyValue[1];
                        break;
                    }                        
                }              
            }
               
            return strRet;
        }

        public static void test(string strRet)
        {
            // The argument is overwritten with a fixed sample reply before use. With this literal
            // the saved path is D:\EvreVo Files, with quotes and outer spaces removed.
            strRet = "{ \"list\": [ { \"disk_path\": \" D:\\EvreVo Files \" }] }";
            if (!string.IsNullOrEmpty(strRet))
            {
                List<string> listFiles = new List<string>();
                List<string> listpath = new List<string>();
                ParsePathList(strRet, ref listFiles);
                ParsePathList(listFiles, ref listpath);
                RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, "获取到存储路径", false, "business");

                if (listpath.Count > 0)
                {
                    RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, "获取到存储路径为" + listpath[0], false, "business");
                    DataInfoManager.m_storpath = listpath[0];
                    DataInfoManager.IniWriteValue("Param", "path", DataInfoManager.m_storpath);
                }
                else
                {
                    DataInfoManager.m_storpath = "";
                    DataInfoManager.IniWriteValue("Param", "path", DataInfoManager.m_storpath);

                }
                   
            }
            
        }

        /// <summary>
        /// Routes a finished command's reply to the matching parser and side effects. cmd must be
        /// non-null. cmd.strRet may be empty, in which case most branches still queue a MSG
        /// carrying whatever cmd.errType already held. A cmdType with no case here produces no
        /// message.
        /// </summary>
        public static void ParseHttpBody(WorkCmd cmd)
        {
            if (cmd == null) return;
                
            if (!string.IsNullOrEmpty(cmd.strRet))
            {
                // The invalid-token flag is raised only while no password change is in progress
                // (m_bismodifypsw false), and this method only ever sets it to true. The match is
                // a plain substring test on the whole reply, whatever command the reply belongs
                // to.
                if (false == DataInfoManager.m_bismodifypsw)
                {
                    if (cmd.strRet.Contains("Access_token invalid!"))
                    {
                        DataInfoManager.accesstokenErr = true;
                    }
                }
                
            }           
            switch (cmd.cmdType)
            {
                case CmdType.NATIVE:
                    if (ACTION_TYPE.GET_VERSION == cmd.actionType)
                    {
                       
                    }
                    else if(ACTION_TYPE.GET_UPDATE_VERSION_DESC == cmd.actionType)
                    {
                        if(!string.IsNullOrEmpty(cmd.strRet))
                        {
                            // ParseNewVersionInfo returns null unless the reply carries code 0, so
                            // a failed lookup replaces any earlier m_NewversionInfo with null.
                            DataInfoManager.m_NewversionInfo = ParseNewVersionInfo(cmd.strRet);
                        }                        
                    }
                    else if (ACTION_TYPE.SET_STOR_PATH == cmd.actionType)
                    {
                        if (!string.IsNullOrEmpty(cmd.strRet))
                        {
                            // Only a numeric code of exactly 3000 calls rebootServer; any other
                            // code, or none, leaves the server alone.
                            string strErr = ParseKeyValue("code", cmd.strRet, false);
                            if (strErr == "3000")
                            { 
                                DataInfoManager.rebootServer();
                            }
                        }
                        
                    }
                    else if (ACTION_TYPE.CHG_NATIVE_STORPATH == cmd.actionType)
                    {
                        if (!string.IsNullOrEmpty(cmd.strRet))
                        {
                            // This is the same check as in SET_STOR_PATH, but with code 3002.
                            string strErr = ParseKeyValue("code", cmd.strRet, false);
                            if (strErr == "3002")
                            {
                                DataInfoManager.rebootServer();
                            }
                        }

                    }
                    else if (ACTION_TYPE.Get_NATIVE_STORPATH == cmd.actionType)
                    {
                        if (!string.IsNullOrEmpty(cmd.strRet))
                        {
                            List<string> listFiles = new List<string>();
                            List<string> listpath = new List<string>();
                            RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, " cmd.strRet"+cmd.strRet, false, "business");
                            // The reply is parsed in two stages: the first overload collects each
                            // disk_path entry from the outer list, and the second pulls the
                            // cleaned path from each entry. Both lists must start empty, since the
                            // overloads only append.
                            ParsePathList(cmd.strRet, ref listFiles);
                            ParsePathList(listFiles, ref listpath);
                            RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, "获取到存储路径liststorpath.Count="+listpath.Count, false, "business");

                            // Only the first parsed path is used, and m_storpath and the ini entry
                            // Param/path are set to the same value.
                            if (listpath.Count > 0)
                            {
                                RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, "获取到存储路径为" + listpath[0], false, "business");
                                DataInfoManager.m_storpath = listpath[0];
                                DataInfoManager.IniWriteValue("Param", "path", DataInfoManager.m_storpath);
                            }
                            else
                            {
                                // When the reply has no path, both the in-memory path and the ini
                                // entry become empty, so neither keeps an earlier path.
                                DataInfoManager.m_storpath = "";
                                DataInfoManager.IniWriteValue("Param", "path", DataInfoManager.m_storpath);

                            }

                        }
                    }
                    else if (ACTION_TYPE.GET_SYS_STATUS == cmd.actionType)
                    {
                        if (!string.IsNullOrEmpty(cmd.strRet))
                        {
                        }
                    }
                    else if (ACTION_TYPE.EXIT_SERVER == cmd.actionType)
                    {
                        if (!string.IsNullOrEmpty(cmd.strRet))
                        {
                        }
                    }
                    break;
                case CmdType.LOGIN:
                    if (ACTION_TYPE.LOGIN == cmd.actionType)
                    {
                        if (!string.IsNullOrEmpty(cmd.strRet))
                        {
                            // ParseLoginInfo returns -1 when no code was read, and that -1 is cast
                            // to ERR_CODE as it is. On code 0 it has already built the MD5 code
                            // and set the account status to LOGIN before the message below is
                            // queued.
                            cmd.errType = (ERR_CODE)ParseLoginInfo(cmd);                          
                        }
                        // The message copies the command's routing fields and its result code.
                        // When strRet was empty, errType keeps the value it had before this call.
                        MSG msg = new MSG();
                        msg.cmdType = cmd.cmdType;
                        msg.paramType = cmd.paramType;
                        msg.actionType = cmd.actionType;
                        msg.errCode = cmd.errType;
                        msg.from = cmd.actionFrom;
                        MessageManager.AddMsg(msg);
                        
                    }
                    else if (ACTION_TYPE.LOGOUT == cmd.actionType)
                    {
                        if (!string.IsNullOrEmpty(cmd.strRet))
                        {
                            cmd.errType = (ERR_CODE)ParseLoginInfo(cmd);
                        }
                        MSG msg = new MSG();
                        msg.cmdType = cmd.cmdType;
                        msg.paramType = cmd.paramType;
                        msg.actionType = cmd.actionType;
                        msg.errCode = cmd.errType;
                        msg.from = cmd.actionFrom;
                        // This runs after ParseLoginInfo, so the status ends as LOGINOUT even when
                        // the reply code was 0 and ParseLoginInfo had set LOGIN. It also runs
                        // before AddMsg, so the status has already changed when the message is
                        // queued.
                        DataInfoManager.SetAccountStatus(ACCOUNT_STATUS.LOGINOUT);
                        MessageManager.AddMsg(msg);
                    }
                    else if (ACTION_TYPE.SET_ACCOUNT == cmd.actionType)
                    {
                        if (!string.IsNullOrEmpty(cmd.strRet))
                        {
                            cmd.errType = (ERR_CODE)ParseLoginInfo(cmd);
                        }
                        MSG msg = new MSG();
                        msg.cmdType = cmd.cmdType;
                        msg.paramType = cmd.paramType;
                        msg.actionType = cmd.actionType;
                        msg.errCode = cmd.errType;
                        msg.from = cmd.actionFrom;
                        // As in LOGOUT, LOGINOUT here replaces any LOGIN that ParseLoginInfo set
                        // on code 0.
                        DataInfoManager.SetAccountStatus(ACCOUNT_STATUS.LOGINOUT);
                        MessageManager.AddMsg(msg);
                    }
                    else if (ACTION_TYPE.CHANGE_ACCOUNT == cmd.actionType)
                    {
                        if (!string.IsNullOrEmpty(cmd.strRet))
                        {
                            cmd.errType = (ERR_CODE)ParseLoginInfo(cmd);
                            RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, "####密码修改返回值"+cmd.strRet, false, "business");
                        }
                        MSG msg = new MSG();
                        msg.cmdType = cmd.cmdType;
                        msg.paramType = cmd.paramType;
                        msg.actionType = cmd.actionType;
                        msg.errCode = cmd.errType;
                        msg.from = cmd.actionFrom;
                        // LOGIN_CNANGE is set after ParseLoginInfo, so it replaces the LOGIN
                        // status that a code of 0 would have set.
                        DataInfoManager.SetAccountStatus(ACCOUNT_STATUS.LOGIN_CNANGE);
                        MessageManager.AddMsg(msg);
                    }
                    break;
                case CmdType.CONFIG:
                    if (ACTION_TYPE.SET_LIGHT == cmd.actionType)
                    {
                        if (!string.IsNullOrEmpty(cmd.strRet))
                        {
                            // ParseCodeInfo has no try block, so a non-numeric code throws out of
                            // ParseHttpBody before any message is queued. The DELETE branch below
                            // behaves the same way.
                            cmd.errType = (ERR_CODE)ParseCodeInfo(cmd);
                        }
                        MSG msg = new MSG();
                        msg.cmdType = cmd.cmdType;
                        msg.paramType = cmd.paramType;
                        msg.actionType = cmd.actionType;
                        msg.errCode = cmd.errType;
                        msg.from = cmd.actionFrom;
                        MessageManager.AddMsg(msg);
                    }
                    else if (ACTION_TYPE.FORMAT_DISK == cmd.actionType)
                    {
                        if (!string.IsNullOrEmpty(cmd.strRet))
                        {
                            // The code is read in numeric mode. A missing code leaves errType
                            // unchanged, while a value that is not an integer makes int.Parse
                            // throw out of this method.
                            string str = ParseKeyValue("code", cmd.strRet, false);
                            if(!string.IsNullOrEmpty(str))
                                cmd.errType = (ERR_CODE)int.Parse(str);
                        }
                        MSG msg = new MSG();
                        msg.cmdType = cmd.cmdType;
                        msg.paramType = cmd.paramType;
                        msg.actionType = cmd.actionType;
                        msg.errCode = cmd.errType;
                        msg.from = cmd.actionFrom;
                        MessageManager.AddMsg(msg);
                    }
                    else if(ACTION_TYPE.GET_FORMAT_PROCESS == cmd.actionType)
                    {
                        if (!string.IsNullOrEmpty(cmd.strRet))
                        {
                        }
                        MSG msg = new MSG();
                        msg.cmdType = cmd.cmdType;
                        msg.paramType = cmd.paramType;
                        msg.actionType = cmd.actionType;
                        msg.errCode = cmd.errType;
                        msg.from = cmd.actionFrom;
                        MessageManager.AddMsg(msg);
                    }
                    break;
                case CmdType.QUOTA:
                    if(!string.IsNullOrEmpty(cmd.strRet))
                    {
                       
                    }
                    // Any QUOTA reply, whatever its content, sets the account status to LOGIN and
                    // queues a message with errType unchanged.
                    MSG msg1 = new MSG();
                    msg1.cmdType = cmd.cmdType;
                    msg1.paramType = cmd.paramType;
                    msg1.actionType = cmd.actionType;
                    msg1.errCode = cmd.errType;
                    msg1.from = cmd.actionFrom;
                    DataInfoManager.SetAccountStatus(ACCOUNT_STATUS.LOGIN);
                    RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, "断开了？？？？？？？？？", false, "business");
                    MessageManager.AddMsg(msg1);
                    break;
                // The FILE branches are separate ifs, but actionType can equal only one of the
                // tested values, so at most one message is queued per call.
                case CmdType.FILE:
                    if (ACTION_TYPE.MKDIR == cmd.actionType)
                    {
                    }
                    if (ACTION_TYPE.DELETE == cmd.actionType)
                    {
                        if (!string.IsNullOrEmpty(cmd.strRet))
                        {
                            cmd.errType = (ERR_CODE)ParseCodeInfo(cmd);
                        }
                        MSG msg2 = new MSG();
                        msg2.cmdType = cmd.cmdType;
                        msg2.paramType = cmd.paramType;
                        msg2.actionType = cmd.actionType;
                        msg2.errCode = cmd.errType;
                        msg2.from = cmd.actionFrom;
                        try
                        {
                        }
                        catch (Exception errInfo)
                        { }
                        MessageManager.AddMsg(msg2);

                    }
                    if (ACTION_TYPE.GET_INFO == cmd.actionType)
                    {
                        if (!string.IsNullOrEmpty(cmd.strRet))
                        {
                            // ParseGetDirFileInfo does not set errType, so the message carries
                            // errType as it was before parsing.
                            ParseGetDirFileInfo(cmd);
                        }
                        MSG msg2 = new MSG();
                        msg2.cmdType = cmd.cmdType;
                        msg2.paramType = cmd.paramType;
                        msg2.actionType = cmd.actionType;
                        msg2.errCode = cmd.errType;
                        msg2.from = cmd.actionFrom;
                        MessageManager.AddMsg(msg2);
                    }
                    if (ACTION_TYPE.GET_LIST == cmd.actionType)
                    {
                        // The message starts as failed with bFlag false. errCode is never changed
                        // in this branch, so success is carried only by bFlag.
                        MSG msg2 = new MSG();
                        msg2.errCode = ERR_CODE.OPERATION_FAILED;
                        msg2.bFlag = false;
                        if (!string.IsNullOrEmpty(cmd.strRet))
                        {
                            // Escaping '%' cannot change whether the quoted key "code" is found;
                            // only whether strErr is null matters below.
                            string strErr = ParseKeyValue("code", cmd.strRet.Replace("%", "%25"), false);
                            // bFlag becomes true only when all three hold: the request came from
                            // the default, file list or public list source, nParsePos is still 0,
                            // and the reply has no "code" key at all. The parsers that reach their
                            // key set nParsePos to the reply length.
                            if (((cmd.actionFrom == ACTION_FROM.FROM_DEFAULT) || (cmd.actionFrom == ACTION_FROM.FROM_FILELIST) 
                                || (cmd.actionFrom == ACTION_FROM.FORM_PUBLICLIST)) && (cmd.nParsePos == 0) && (strErr == null))
                            {
                                msg2.bFlag = true;
                            }
                            else if ((cmd.actionFrom == ACTION_FROM.FROM_PATHITEM) && (cmd.nParsePos == 0))
                            {
                            }
                        }
                        
                        msg2.cmdType = cmd.cmdType;
                        msg2.paramType = cmd.paramType;
                        msg2.actionType = cmd.actionType;
                        msg2.from = cmd.actionFrom;
                        MessageManager.AddMsg(msg2);
                        
                    }
                    if (ACTION_TYPE.RENAME == cmd.actionType)
                    { }
                    if (ACTION_TYPE.COUNT_DIR == cmd.actionType)
                    {
                        if (!string.IsNullOrEmpty(cmd.strRet))
                        {
                            // ParseDirInfo does not change errType either, so the message carries
                            // the value set before parsing.
                            ParseDirInfo(cmd);
                        }
                        MSG msg2 = new MSG();
                        msg2.cmdType = cmd.cmdType;
                        msg2.paramType = cmd.paramType;
                        msg2.actionType = cmd.actionType;
                        msg2.errCode = cmd.errType;
                        msg2.from = cmd.actionFrom;
                        MessageManager.AddMsg(msg2);
                    }
                    if (ACTION_TYPE.MOVE == cmd.actionType)
                    {
                    }
                    
                    if (ACTION_TYPE.COPY == cmd.actionType)
                    {
                        if (!string.IsNullOrEmpty(cmd.strRet))
                        {
                            // As in COUNT_DIR, the reply goes through ParseDirInfo and errType
                            // passes through unchanged.
                            ParseDirInfo(cmd);
                        }
                        MSG msg2 = new MSG();
                        msg2.cmdType = cmd.cmdType;
                        msg2.paramType = cmd.paramType;
                        msg2.actionType = cmd.actionType;
                        msg2.errCode = cmd.errType;
                        msg2.from = cmd.actionFrom;
                        MessageManager.AddMsg(msg2);
                    }

                    if (ACTION_TYPE.GET_BACKUP_UPLOAD_PATH == cmd.actionType)
                    {
                    }
                    break;
            }
        }

        /// <summary>
        /// Splits the reply on commas and then on colons. It matches keys written as one space
        /// followed by the quoted name, as in { "path": "x", "total_size": 10 }, so a key with no
        /// leading space, or with more than one, matches no case. Only piece 1 of each colon split
        /// is read, so a path containing a colon, such as one with a drive letter, is cut there.
        /// </summary>
        public static int ParseDirInfo(WorkCmd cmd)
        {
            int nRet = -1;
            long lDirSize = 0;
            string strRet = cmd.strRet;
            string strPath = "";

            if (string.IsNullOrEmpty(strRet)) return -1;
            string[] strSplit = strRet.Split(',');
            foreach (string strEach in strSplit)
            {
                string[] strKeyValue = strEach.Split(':');
                if (strKeyValue.Length < 2) continue;
                strKeyValue[0] = strKeyValue[0].Replace("{", "");
                // Removing '{' lets the first pair, which starts with the opening brace, match the
                // same way as the others.
                switch (strKeyValue[0])
                {
                    case " \"path\"":
                        // The JSON escape \/ becomes a single backslash and the quotes are
                        // dropped. GetFileName then keeps the last segment, so a\/b\/c gives c.
                        strKeyValue[1] = strKeyValue[1].Replace("\\/", "\\");
                        strKeyValue[1] = strKeyValue[1].Replace("\"", "");
                        strPath = System.IO.Path.GetFileName(strKeyValue[1]);
                        break;
                    case " \"dir_count\"":
                        break;
                    case " \"file_count\"":
                        break;
                    case " \"total_size\"":
                        strKeyValue[1] = strKeyValue[1].Replace(" ", "");
                        strKeyValue[1] = strKeyValue[1].Replace("}", "");
                        // The value loses its spaces and closing brace before parsing, so " 1024}"
                        // gives 1024. A non-numeric value throws, because nothing in this method
                        // catches it. nParsePos is then set to the full reply length.
                        lDirSize = long.Parse(strKeyValue[1]);
                        cmd.nParsePos = cmd.strRet.Length;
                        break;
                    default:
                        break;
                }
            }

            if (!string.IsNullOrEmpty(strPath))
            {
            }

            return nRet;
        }

        /// <summary>
        /// Removes every quote, brace and space, then reads each comma piece as key:value. A key
        /// access_tokencode passes its value to SetAccessCode, and a key code gives the result;
        /// when code appears more than once, the last one wins. For {"code": 0, "msg": "ok"} the
        /// cleaned text is code:0,msg:ok and the result is 0. Returns -1 when no code key is
        /// present.
        /// </summary>
        private static int ParseLoginInfo(WorkCmd cmd)
        {
            int nErrCode = -1;

            try
            {
                string strRet = cmd.strRet;
                if (string.IsNullOrEmpty(strRet))
                {
                    return nErrCode;
                }
                strRet = strRet.Replace("\"", "");
                strRet = strRet.Replace("{", "");
                strRet = strRet.Replace("}", "");
                strRet = strRet.Replace(" ", "");
                string[] strSplit = strRet.Split(',');
                foreach (string strEach in strSplit)
                {
                    string[] strKeyValue = strEach.Split(':');
                    if (strKeyValue.Length < 2) continue;
                    if (strKeyValue[0] == "access_tokencode")
                    {
                        DataInfoManager.SetAccessCode(strKeyValue[1]);
                    }
                    else if (strKeyValue[0] == "code")
                    {
                        // A non-numeric code throws here. The catch below logs it, and the method
                        // returns the value nErrCode already held, which is -1 unless an earlier
                        // code was parsed. An access code read before the failure stays set.
                        nErrCode = int.Parse(strKeyValue[1]);
                        cmd.nParsePos = cmd.strRet.Length;
                    }
                }
                // Only code 0 counts as a login: the MD5 code is built first, and then the status
                // is set to LOGIN.
                if (nErrCode ==0)
                {
                    DataInfoManager.MakeMD5Code();
                    DataInfoManager.SetAccountStatus(ACCOUNT_STATUS.LOGIN);
                    RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, "断开了1？？？？？？？？？", false, "business");
                    RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, "Login", false, "business");
                }
                
            }
            catch(Exception errInfo)
            {
                RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, "异常记录login" + errInfo.ToString(), false, "business");

            }
           

            return nErrCode;
        }

        /// <summary>
        /// Uses the same cleaning and code lookup as ParseLoginInfo, but without the access code,
        /// the status changes or the try block, so a non-numeric code throws to the caller. Returns
        /// -1 when there is no code key, and the last code key wins.
        /// </summary>
        private static int ParseCodeInfo(WorkCmd cmd)
        {            
            int nErrCode = -1;
            string strRet = cmd.strRet;
            if (string.IsNullOrEmpty(strRet))
            {
                return nErrCode;
            }
            strRet = strRet.Replace("\"", "");
            strRet = strRet.Replace("{", "");
            strRet = strRet.Replace("}", "");
            strRet = strRet.Replace(" ", "");
            string[] strSplit = strRet.Split(',');
            foreach (string strEach in strSplit)
            {
                string[] strKeyValue = strEach.Split(':');
                if (strKeyValue.Length < 2) continue;
                if (strKeyValue[0] == "code")
                {
                    nErrCode = int.Parse(strKeyValue[1]);
                    cmd.nParsePos = cmd.strRet.Length;
                }
            }

            return nErrCode;
        }

        /// <summary>
        /// Removes quotes, braces, brackets and spaces, then reads comma pieces as key:value, with
        /// later keys overwriting earlier ones. For {"code":0,"version":"1.2","version_code":"12"}
        /// the text becomes code:0,version:1.2,version_code:12, and all three values are read. A
        /// key right after an opening brace or bracket is joined to the key before it, as in
        /// list:version:1.2, and is read as the key list. Text values lose their spaces and end at
        /// their first comma or colon.
        /// </summary>
        static public Versioninfo ParseNewVersionInfo(string strInfo)
        {
            Versioninfo vinfo = null;
            if (string.IsNullOrEmpty(strInfo))
            {
                return vinfo;
            }
            int nErrCode = -1;
            vinfo = new Versioninfo();
            strInfo = strInfo.Replace("\"", "");
            strInfo = strInfo.Replace("{", "");
            strInfo = strInfo.Replace("}", "");
            strInfo = strInfo.Replace(" ", "");
            strInfo = strInfo.Replace("]", "");
            strInfo = strInfo.Replace("[", "");
            string[] strSplit = strInfo.Split(',');
            foreach (string strEach in strSplit)
            {
                string[] strKeyValue = strEach.Split(':');
                if (strKeyValue.Length < 2) continue;
                switch (strKeyValue[0])
                {
                    case "version":
                        vinfo.str_version = strKeyValue[1];
                        break;
                    case "desc_cn":
                        vinfo.str_desc = strKeyValue[1];
                        break;
                    case "version_code":
                        vinfo.str_version_code = strKeyValue[1];
                        break;
                    case "code":
                        if (strKeyValue[1] == "0")
                        {
                            nErrCode = 0;
                        }
                        break;
                    case "local_exist":
                        vinfo.str_localversion = strKeyValue[1];
                        break;
                    default:
                        break;
                }
            }
            // Without a "code" key equal to 0, the parsed fields are dropped and null is returned,
            // even if version fields were read.
            if (nErrCode == -1) return null;
            return vinfo;
        }
        /// <summary>
        /// Uses the same cleaning and key:value reading as ParseNewVersionInfo, but with no code
        /// check. Any non-empty text yields a Sysinfo, and fields with no matching key keep their
        /// defaults.
        /// </summary>
        static private Sysinfo ParseSysInfo(string strInfo)
        {
            Sysinfo sinfo = null;
            if (string.IsNullOrEmpty(strInfo))
            {
                return sinfo;
            }
            sinfo = new Sysinfo();
            strInfo = strInfo.Replace("\"", "");
            strInfo = strInfo.Replace("{", "");
            strInfo = strInfo.Replace("}", "");
            strInfo = strInfo.Replace(" ", "");
            strInfo = strInfo.Replace("]", "");
            strInfo = strInfo.Replace("[", "");
            string[] strSplit = strInfo.Split(',');
            foreach (string strEach in strSplit)
            {
                string[] strKeyValue = strEach.Split(':');
                if (strKeyValue.Length < 2) continue;
                switch (strKeyValue[0])
                {
                    case "model":
                        sinfo.str_Model = strKeyValue[1];
                        break;
                    case "sn":
                        sinfo.str_sn = strKeyValue[1];
                        break;
                    case "rcode":
                        sinfo.str_rcode = strKeyValue[1];
                        break;
                    case "mac":
                        sinfo.str_mac = strKeyValue[1];
                        break;
                    case "info":
                        sinfo.str_info = strKeyValue[1];
                        break;
                    case "version":
                        sinfo.str_version = strKeyValue[1];
                        break;
                    case "versionID":
                        sinfo.str_versionID = strKeyValue[1];
                        break;
                    case "version_code":
                        sinfo.str_version_code = strKeyValue[1];
                        break;
                    default:
                        break;
                }
            }
            return sinfo;
        }

        /// <summary>
        /// Cleans the reply like ParseLoginInfo and matches the keys path, ctime, mtime, isdir,
        /// size, double_backup_status and writeable. Its only change to cmd is setting nParsePos to
        /// the reply length when a writeable key appears, and it returns -1. A non-numeric
        /// double_backup_status throws to the caller.
        /// </summary>
        public static int ParseGetDirFileInfo(WorkCmd cmd)
        {
            int nRet = -1;
            string strRet = cmd.strRet;

            if (string.IsNullOrEmpty(strRet))
            {
                return nRet;
            }

            string strDir = "";

            string strTime = "";
            string strModifyTime = "";

            bool bDir = false;
            bool bWriteable = false;

            long lFileSize = 0;

            int nFileNum = 0;

            if (string.IsNullOrEmpty(strRet)) return -1;
            strRet = strRet.Replace("\"", "");
            strRet = strRet.Replace("{", "");
            strRet = strRet.Replace("}", "");
            strRet = strRet.Replace(" ", "");
            string[] strSplit = strRet.Split(',');
            foreach (string strEach in strSplit)
            {
                string[] strKeyValue = strEach.Split(':');
                if (strKeyValue.Length < 2) continue;
                switch (strKeyValue[0])
                {
                    case "path":
                        // Only the lowercase escape %2f becomes a backslash, so a%2fb gives a\b,
                        // while %2F is left as it is.
                        strKeyValue[1] = strKeyValue[1].Replace("%2f", "\\");
                        strDir = strKeyValue[1];
                        break;
                    case "ctime":
                        strTime = strKeyValue[1];
                        break;
                    case "mtime":
                        strModifyTime = strKeyValue[1];
                        break;
                    case "isdir":
                        if (strKeyValue[1] == "1")
                        {
                            bDir = true;
                        }
                        else if (strKeyValue[1] == "0")
                        {
                            bDir = false;
                        }
                        break;
                    case "size":
                        lFileSize = 0;
                        break;
                    case "double_backup_status":
                        nFileNum = int.Parse(strKeyValue[1]);
                        break;
                    case "writeable":
                        if (strKeyValue[1] == "1")
                        {
                            bWriteable = true;
                        }
                        else if (strKeyValue[1] == "0")
                        {
                            bWriteable = false;
                        }
                        cmd.nParsePos = cmd.strRet.Length;
                        break;
                    default:
                        break;
                }
            }

            return nRet;
        }

        /// <summary>
        /// Fills a DeviceInfo from the reply and returns it for any non-empty text, even when no
        /// key matched. Each comma piece is split on colons and the extra pieces are joined back,
        /// so a MAC survives: "mac": "aa:bb" splits into "mac", "aa and bb" and is rejoined as
        /// "aa:bb". A value containing a comma is cut at the comma.
        /// </summary>
        public static DeviceInfo ParseDeviceInfo(string strDeviceInfo)
        {
            if (string.IsNullOrEmpty(strDeviceInfo))
            {
                return null;
            }

            DeviceInfo deviceinfo = new DeviceInfo();

            string[] strSplit = strDeviceInfo.Split(',');
            foreach (string strEach in strSplit)
            {
                string[] strKeyValue = strEach.Split(':');
                if (strKeyValue.Length < 2) continue;
                if (strKeyValue.Length > 2)
                {
                    for (int i = 2; i < strKeyValue.Length; i++)
                    {
                        strKeyValue[1] += ":";
                        strKeyValue[1] += strKeyValue[i];
                    }
                }
                // Leading characters up to the first quote are dropped from the key, so {
                // "version" becomes "version". A key with no quote shrinks to empty and matches
                // nothing.
                while (strKeyValue[0].Length > 0 && strKeyValue[0].ElementAt(0) != '"')
                {
                    strKeyValue[0] = strKeyValue[0].Remove(0, 1);
                }
                // The value is the text between the first two quotes after the colon. Without a
                // closing quote, as when the value was cut at a comma, it runs to the piece's end.
                int nStartPos = strKeyValue[1].IndexOf("\"", 0);
                // An unquoted value leaves nStartPos at -1, so both searches start at 0 and
                // nEndPos falls back to the length. The Substring calls then take the whole piece,
                // so " 5}" stays " 5}".
                int nEndPos = strKeyValue[1].IndexOf("\"", nStartPos + 1);
                if (nEndPos == -1) nEndPos = strKeyValue[1].Length;

                switch (strKeyValue[0])
                {
                    case "\"product_model\"":
                        deviceinfo.m_strDeviceDesc = strKeyValue[1].Substring(nStartPos + 1, nEndPos - nStartPos - 1);
                        break;
                    case "\"serial_number\"":
                        deviceinfo.m_strSerialNo = strKeyValue[1].Substring(nStartPos + 1, nEndPos - nStartPos - 1);
                        break;
                    case "\"rcode\"":
                        break;
                    case "\"mac\"":
                        deviceinfo.m_strMAC = strKeyValue[1].Substring(nStartPos + 1, nEndPos - nStartPos - 1);
                        break;
                    case "\"version\"":
                        deviceinfo.m_strDeviceSoftVersion = strKeyValue[1].Substring(nStartPos + 1, nEndPos - nStartPos - 1);
                        break;
                    default:
                        break;
                }
            }
            return deviceinfo;
        }

        /// <summary>
        /// Reads QR code data with the same split, rejoin and quote rules as ParseDeviceInfo, then
        /// records it. The version code and version go to the ini file, the new data is compared
        /// with the stored QR data, and the new data replaces it. Nothing is returned, and empty
        /// input changes nothing.
        /// </summary>
        public static void ParseQRCodeInfo(string strQRcodeInfo)
        {
            if (string.IsNullOrEmpty(strQRcodeInfo))
            {
                return;
            }

            QRcodeInfo qrnew = new QRcodeInfo();

            string[] strSplit = strQRcodeInfo.Split(',');
            foreach (string strEach in strSplit)
            {
                string[] strKeyValue = strEach.Split(':');
                if (strKeyValue.Length < 2) continue;
                if (strKeyValue.Length > 2)
                {
                    for (int i = 2; i < strKeyValue.Length; i++)
                    {
                        strKeyValue[1] += ":";
                        strKeyValue[1] += strKeyValue[i];
                    }
                }
                while (strKeyValue[0].Length > 0 && strKeyValue[0].ElementAt(0) != '"')
                {
                    strKeyValue[0] = strKeyValue[0].Remove(0, 1);
                }
                int nStartPos = strKeyValue[1].IndexOf("\"", 0);
                int nEndPos = strKeyValue[1].IndexOf("\"", nStartPos + 1);
                if (nEndPos == -1) nEndPos = strKeyValue[1].Length;

                switch (strKeyValue[0])
                {
                    case "\"model\"":
                        qrnew.str_Model = strKeyValue[1].Substring(nStartPos + 1, nEndPos - nStartPos - 1);
                        break;
                    case "\"sn\"":
                        qrnew.str_sn = strKeyValue[1].Substring(nStartPos + 1, nEndPos - nStartPos - 1);
                        break;
                    case "\"rcode\"":
                        qrnew.str_rcode = strKeyValue[1].Substring(nStartPos + 1, nEndPos - nStartPos - 1);
                        break;
                    case "\"mac\"":
                        qrnew.str_mac = strKeyValue[1].Substring(nStartPos + 1, nEndPos - nStartPos - 1);
                        break;
                    case "\"info\"":
                        qrnew.str_info = strKeyValue[1].Substring(nStartPos + 1, nEndPos - nStartPos - 1);
                        break;
                    case "\"version\"":
                        qrnew.str_version = strKeyValue[1].Substring(nStartPos + 1, nEndPos - nStartPos - 1);
                        break;
                    case "\"versionID\"":
                        qrnew.str_versionID = strKeyValue[1].Substring(nStartPos + 1, nEndPos - nStartPos - 1);
                        break;
                    case "\"version_code\"":
                        qrnew.str_version_code = strKeyValue[1].Substring(nStartPos + 1, nEndPos - nStartPos - 1);
                        break;
                    case "\"number\"":
                        qrnew.str_number = strKeyValue[1].Substring(nStartPos + 1, nEndPos - nStartPos - 1);
                        break;
                    case "\"rct\"":
                        // The rct value is compared without regard to case: ORBWEB gives "o", N
                        // gives "n", and anything else, empty text included, gives "t".
                        if ("ORBWEB" == strKeyValue[1].Substring(nStartPos + 1, nEndPos - nStartPos - 1).ToUpper())
                        {
                            qrnew.str_rct = "o";
                        }
                        else if ("N" == strKeyValue[1].Substring(nStartPos + 1, nEndPos - nStartPos - 1).ToUpper())
                        {
                            qrnew.str_rct = "n";
                        }
                        else
                        {
                            qrnew.str_rct = "t";
                        }
                        break;
                    case "\"owner\"":
                        qrnew.str_owner = strKeyValue[1].Substring(nStartPos + 1, nEndPos - nStartPos - 1);
                        break;
                    case "\"pc_model\"":
                        qrnew.str_PCModel = strKeyValue[1].Substring(nStartPos + 1, nEndPos - nStartPos - 1);
                        break;
                    case "\"vn\"":
                        qrnew.str_vn = strKeyValue[1].Substring(nStartPos + 1, nEndPos - nStartPos - 1);
                        break;
                    case "\"v\"":
                        // This value is only trimmed of whitespace, so its quotes stay: "v": "3"
                        // stores "3" with the quotes, and when it is the last pair the closing
                        // brace is kept too.
                        qrnew.str_V = strKeyValue[1].Trim();
                        break;
                    default:
                        break;
                }

            }
            // setinfo runs once, after every pair has been read.
            qrnew.setinfo();

            // These two ini values are written even when the keys were missing, in which case the
            // fields hold whatever a new QRcodeInfo starts with.
            DataInfoManager.IniWriteValue("Param", "Currentversion", qrnew.str_version_code);
            DataInfoManager.IniWriteValue("Param", "CurrentversionDate", qrnew.str_version);
                
            // The stored QR data is fetched before SetQRcode below is called, so the comparison
            // uses the earlier data.
            QRcodeInfo qrold = DataInfoManager.GetQRcode();
            
            // qrnew is never null here, so only a missing earlier record skips the comparison, and
            // QRChange then keeps its previous value.
            if (qrold != null && qrnew != null )
            {
                DataInfoManager.QRChange = DataInfoManager.QRcodechange(qrold, qrnew);
                if(!DataInfoManager.QRChange)
                    RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, "二维码信息已改变", false, "business");

            }
            //中控的二维码存储
            DataInfoManager.SetQRcode(qrnew);

        }

        /// <summary>
        /// Returns OPERATION_SUCCESS only when a "code" key reads as 0, and OPERATION_FAILED
        /// otherwise, including for empty input. Text before the first '{' is dropped first, so
        /// commas or colons in such a prefix cannot create extra pieces. A reply with no '{' at all
        /// shrinks to empty and fails.
        /// </summary>
        public static ERR_CODE ParseFileMoveInfo(string strRet)
        {
            ERR_CODE nRet = ERR_CODE.OPERATION_FAILED;
            if (string.IsNullOrEmpty(strRet))
            {
                return nRet;
            }

            while (strRet.Length > 0 && strRet.ElementAt(0) != '{')
            {
                strRet = strRet.Remove(0, 1);
            }

            string[] strSplit = strRet.Split(',');
            foreach (string strEach in strSplit)
            {
                string[] strKeyValue = strEach.Split(':');
                if (strKeyValue.Length < 2) continue;
                if (strKeyValue.Length > 2)
                {
                    for (int i = 2; i < strKeyValue.Length; i++)
                    {
                        strKeyValue[1] += ":";
                        strKeyValue[1] += strKeyValue[i];
                    }
                }
                while (strKeyValue[0].Length > 0 && strKeyValue[0].ElementAt(0) != '"')
                {
                    strKeyValue[0] = strKeyValue[0].Remove(0, 1);
                }
                int nStartPos = strKeyValue[1].IndexOf("\"", 0);
                int nEndPos = strKeyValue[1].IndexOf("\"", nStartPos + 1);

                switch (strKeyValue[0])
                {
                    case "\"code\""://ex{{"code":-14}
                        // Exactly one character is removed from the value before the test. "code":
                        // 0, gives " 0" and then "0", which is a success. When code is the last
                        // pair the brace stays, so "code": 0} gives "0}". With no space, as in
                        // "code":0, the 0 itself is removed. Both of those give OPERATION_FAILED.
                        strKeyValue[1] = strKeyValue[1].Remove(0, 1);
                        if(strKeyValue[1] == "0")
                        {
                            nRet = ERR_CODE.OPERATION_SUCCESS;
                        }                       
                        break;
                    default:
                        break;
                }
            }
            return nRet;
        }

        /// <summary>
        /// Reads the numeric "code" value and casts it to SERVER_ERR_CODE, so {"code": 3000} gives
        /// (SERVER_ERR_CODE)3000. Empty input or no code key gives OPERATION_FAILED, and a code
        /// that is not an integer makes int.Parse throw.
        /// </summary>
        public static SERVER_ERR_CODE ParseServerinfo(string info)
        {
            SERVER_ERR_CODE nRet = SERVER_ERR_CODE.OPERATION_FAILED;
            if (string.IsNullOrEmpty(info))
            {
                return nRet;
            }
            string strErrCode = ParseKeyValue("code", info, false);
            if(!string.IsNullOrEmpty(strErrCode))
                nRet = (SERVER_ERR_CODE)int.Parse(strErrCode);
            return nRet;
        }
        /// <summary>
        /// Reads sys_status in string mode, so the value must be quoted: "sys_status": "2" gives
        /// (SYSSTATUS_CODE)2. Empty input, or a value ParseKeyValue cannot find, gives
        /// OPERATION_FAILED. An unquoted number makes ParseKeyValue return later quoted text, and
        /// int.Parse then throws on any text that is not an integer.
        /// </summary>
        public static SYSSTATUS_CODE ParsesysStatus(string info)
        {
            SYSSTATUS_CODE nRet = SYSSTATUS_CODE.OPERATION_NOREG;
            if (string.IsNullOrEmpty(info))
            {
                return SYSSTATUS_CODE.OPERATION_FAILED;
            }
            string strErrmsg = ParseKeyValue("sys_status", info, true);
            if (!string.IsNullOrEmpty(strErrmsg))
            {
                nRet = (SYSSTATUS_CODE)int.Parse(strErrmsg);
                return nRet;
            }
            else
                return SYSSTATUS_CODE.OPERATION_FAILED;
        }
        
        /// <summary>
        /// 遍历字符串返回破最外层list里的各个元素
        /// </summary>
        public static bool ParsePathList(string strInfo, ref List<string> listFiles)
        {
           
            // Appends one "disk_path": value entry per object in the list body, without clearing
            // listFiles first, and returns false in every case. The text must contain list
            // somewhere, either as a key or inside any other text.
            bool bRet = false;

            if (string.IsNullOrEmpty(strInfo))
                return bRet;
            if (strInfo.Contains("list"))
            {
                // The list body runs from the first '[' to the first ']' in the whole text, so a
                // ']' inside a path ends the body there. A body of one character or less is
                // skipped.
                int startpos = strInfo.IndexOf('[');
                int endpos = strInfo.IndexOf(']');
                if ((endpos - startpos) > 1)
                {
                    string subsub = strInfo.Substring(startpos + 1, endpos - startpos - 1);

                    // Worked example: the body { "disk_path": " D:\EvreVo Files " } splits into "
                    // { " and " " D:\EvreVo Files " }". The first piece has no '}' and is skipped.
                    // The second is cut before its last '}' and given back its key prefix. With
                    // two objects, the middle piece "C:\a"},{ is cut at its last '}' the same way,
                    // so each object yields one entry.
                    string[] currentFolderSplit = Regex.Split(subsub, "\"disk_path\":", RegexOptions.IgnoreCase);
                    if (currentFolderSplit.Length != 0)
                    {
                        for (int j = 0; j < currentFolderSplit.Length; j++)
                        {
                            string item = currentFolderSplit[j];
                            if ((item != "") && (item.Length > 1))
                            {
                                int folderEndPos = item.LastIndexOf("}");
                                if (folderEndPos > 0)
                                {
                                    string subpath = item.Substring(0, folderEndPos);
                                    string str = "\"disk_path\":"+ subpath;
                                    listFiles.Add(str);
                                }

                            }

                        }
                        return false;
                    }

                }

            }
            return false;

        }

        /// <summary>
        /// Keeps an entry only when splitting on '":' gives exactly two pieces, so an object with a
        /// second key is dropped. Quotes and every '/' are removed and the ends trimmed:
        /// "disk_path": " D:\EvreVo Files " gives D:\EvreVo Files. Results are appended
        /// to listpath.
        /// </summary>
        public static void ParsePathList(List<string> listFiles, ref List<string> listpath)
        {
            // A null or empty listFiles leaves listpath as it was.
            if (listFiles != null && listFiles.Count > 0)
            {
                for(int i = 0; i < listFiles.Count; i++)
                {
                    string[] pathsplit = Regex.Split(listFiles[i], "\":", RegexOptions.IgnoreCase);
                    if (pathsplit.Length == 2 && pathsplit[1] != "")
                    {
                        listpath.Add(pathsplit[1].Replace("\"", "").Replace("/", "").TrimEnd().TrimStart());
                    }
                }
                
            }
        }

    }
}
