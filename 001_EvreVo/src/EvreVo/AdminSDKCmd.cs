/*
 * Holds the per-request state and the parameter builders used to call an HTTP REST service and to
 * send log reports. WorkCmd keeps one request's handle, its response stream, the response text
 * gathered in strRet and an offset into that text; FileCmd adds a file id, a length and a task.
 * PARAMS collects name/value pairs and renders them either as a query string or as a flat JSON
 * object. STR_URL joins a PARAMS with a file path into a relative, versioned URL. ExceptionMsg is
 * filled from ServerMsg by Init, then MakeMD5Code hashes msgId and derives accessToken before
 * GetParam or GetuploadParam exports the fields.
 */
using System;
using System.Net;
using System.IO;
using System.Collections.Generic;
using System.Reflection;

namespace EvreVo
{
    //一条http请求，需要将其拆分成请求头和请求体两部分
    public class WorkCmd
    {
        public int nRetry = 0;
        public HttpWebRequest request = null;
        public Stream httpStream = null;
        /// <summary>
        /// Offset into strRet that marks how far the response has been parsed; ParseComplete
        /// compares it with strRet's length, and GetActiveString returns the text from this point
        /// on.
        /// </summary>
        public int nParsePos = 0;

        //请求类型 GET/POST……
        public ReqType nMethod;
        //http请求的第一行参数和第二排参数拼接在strParams里
        public string strParam;
        //http请求的body
        public string strBody;

        public string strExParam;

        public ACTION_TYPE actionType;
        public string strRet;

        /** INFO */
        public CmdType cmdType;
        public PARAM_TYPE paramType;

        public ERR_CODE errType;

        public ACTION_FROM actionFrom; // for ACTION Param

        /// <summary>
        /// A new command starts as a LOGIN action whose errType is OPERATION_FAILED, so a command
        /// keeps that failure code unless other code sets another value.
        /// </summary>
        public WorkCmd()
        {
            nMethod = ReqType.NULL;
            strParam = "";
            strBody = "";
            strRet = "";

            /** INFO */
            cmdType = CmdType.LOGIN;
            paramType = PARAM_TYPE.ACTION;
            actionType = ACTION_TYPE.LOGIN;


            errType = ERR_CODE.OPERATION_FAILED;

            actionFrom = ACTION_FROM.FROM_DEFAULT;
        }

        /// <summary>
        /// Closes the stream before aborting the request, each in its own try block, so an
        /// exception from closing the stream is logged and the request is still aborted; clearing
        /// the fields makes IsActive return false.
        /// </summary>
        public void Dispose()
        {
            try
            {
                 if (httpStream != null)
                 {
                     httpStream.Close();
                     httpStream = null;
                 }
            }
            catch (Exception e)
            {
                // The log entry holds the declaring class, the method name and a line number from
                // a StackFrame built with file information; that number is only filled in when
                // debug symbols are available.
                RuntimeLog.WriteLine(RuntimeLog.LogType.Exception, "class ["
                    + MethodBase.GetCurrentMethod().DeclaringType.FullName + "] -- Funcation : ["
                    + MethodBase.GetCurrentMethod().Name + " Line:"
                    + new System.Diagnostics.StackTrace(new System.Diagnostics.StackFrame(true)).GetFrame(0).GetFileLineNumber() + "] : "
                    + e.Message, false, "business");
            }

            try
            {
                if (request != null)
                {
                    request.Abort();
                    request = null;
                }
            }
            catch (Exception e)
            {
                RuntimeLog.WriteLine(RuntimeLog.LogType.Exception, "class ["
                    + MethodBase.GetCurrentMethod().DeclaringType.FullName+ "] -- Funcation : ["
                    + MethodBase.GetCurrentMethod().Name + " Line:"
                    + new System.Diagnostics.StackTrace(new System.Diagnostics.StackFrame(true)).GetFrame(0).GetFileLineNumber() + "] : "
                    + e.Message, false, "business");
            }
        }

        /// <summary>
        /// Returns true only once the offset has reached the end of the text: with strRet 120
        /// characters long, nParsePos 120 gives true and 80 gives false, and so does 0 even when
        /// strRet is empty.
        /// </summary>
        public bool ParseComplete()
        {
            //如果解析位置为0，证明没有开始解析，肯定没有解析完
            if (nParsePos <= 0 || nParsePos < strRet.Length)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// A command counts as active while it still holds either the request or the stream;
        /// Dispose clears both.
        /// </summary>
        public bool IsActive()
        {
            if (httpStream == null && request == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// With nParsePos equal to strRet.Length this returns an empty string; an offset past the
        /// end makes Substring throw ArgumentOutOfRangeException.
        /// </summary>
        public string GetActiveString()
        {
            //根据偏移位置把请求头之后的信息返回
            return strRet.Substring(nParsePos);
        }
    }

    public class FileCmd : WorkCmd
    {
        public int nFileID;
        public long nFileLength;

        //以下为录像下载相关参数
        public DorderixTask task;

        public FileCmd()
        {
        }
    }

    //http请求头里面的参数
    public struct PARAMS
    {
        public struct PARAM
        {
            public string strParam;
            public string strValue;

            public PARAM(string str="")
            {
                strParam = "";
                strValue = "";
            }
        }
        /// <summary>
        /// Created by the first AddParam; because PARAMS is a struct, copies taken after that point
        /// share this one list.
        /// </summary>
        public List<PARAM> listParams;
        /// <summary>
        /// Pairs are kept in insertion order and a repeated name is appended again, so both copies
        /// are emitted.
        /// </summary>
        public void AddParam(string strParam, string strValue)
        {
            PARAM param;
            param = new PARAM();
            param.strParam = strParam;
            param.strValue = strValue;
            if (listParams == null)
                listParams = new List<PARAM>();
            listParams.Add(param);
        }

        /// <summary>
        /// Only '&amp;', '#' and '+' in values are escaped; names and other characters such as
        /// spaces, '=' or '%' pass unchanged. nIndex counts emitted pairs so '&amp;' only goes
        /// between them: a="x&amp;y", b="", c="1" gives "a=x%26y&amp;c=1".
        /// </summary>
        public string getStringParams()
        {
            string str = "";
            int nIndex = 0;

            if (listParams == null) return str;
            foreach (var param in listParams)
            {
                // A parameter with an empty value is left out; the ones after it still follow.
                if (String.IsNullOrEmpty(param.strValue))
                    continue;
                if (0 != nIndex)
                    str += "&";
                // Each replacement yields only '%' and hex digits, so no later Replace call
                // touches the text an earlier one produced.
                string strValue = param.strValue.Replace("&", "%26");
                strValue = strValue.Replace("#", "%23");
                strValue = strValue.Replace("+", "%2B");
                str = str + param.strParam + "=" + strValue;
                nIndex++;
            }
            return str;
        }

        /// <summary>
        /// Unlike getStringParams, this reads listParams without a null check, so at least one
        /// AddParam must come first. Empty values are kept, not skipped: ("a","1") and ("b","")
        /// give {"a":"1","b":""}, and names are written as they are.
        /// </summary>
        public string getStringBody() { //json格式
            string str = "{";
            int nIndex = 0;

            // This gives a flat object whose values are all JSON strings, e.g. {"a":"1","b":"x"}.
            // A '\' or '"' in a value is escaped, so the string stays valid JSON.
            foreach (var param in listParams)
            {
                if (0 != nIndex)
                {
                    str +=",";
                }
                str += "\"";
                str += param.strParam;
                str += "\":";
                str +="\"";
                // Backslashes are doubled before quotes are escaped, so the backslash added in
                // front of each quote is not doubled again.
                str += param.strValue.Replace("\\", "\\\\").Replace("\"", "\\\"");
                str += "\"";
                nIndex++;
            }
            str += "}";
            return str;
        }

        /// <summary>
        /// Empties the list in place rather than dropping it, so every copy of the struct that
        /// shares the list sees it cleared.
        /// </summary>
        public void Clear()
        {
            if (listParams == null)
                return;
            listParams.Clear();
        }
    }

    //URL以及参数
    public struct STR_URL
    {
        const string strREST = "rest";
        const string strVer10 = "1.0";
        const string strVer11 = "1.1";
        public string strFile;
        public PARAMS urlparams;
        /// <summary>
        /// Version 1 (the default) gives "rest/1.1/" + file + "?" + query and 0 gives the same with
        /// "1.0"; 2 gives "log/" + file with no query at all. Any other value gives the 1.1 form
        /// with '/' and '?' written as %2F and %3F. The '?' is added even when the query is empty,
        /// so file "x" with no parameters gives "rest/1.1/x?".
        /// </summary>
        public string GetUrl(int nVer =1 )
        {
            string stUrl="";

            if ( 1 == nVer )
            {
                stUrl = "rest/1.1/" + strFile + "?" + urlparams.getStringParams();
            }
            else if (0 == nVer)
            {
                stUrl = "rest/1.0/" + strFile + "?" + urlparams.getStringParams();
            }
            else if (2 == nVer) //deved for logserver
            {
                stUrl = "log/" + strFile;
            }
            else
            {
            stUrl = "rest%2F1.1%2F"+ strFile + "%3F" + urlparams.getStringParams();
            }
            return stUrl;
        }

        /// <summary>
        /// Only the parameters are emptied; strFile keeps its value.
        /// </summary>
        public void Clear()
        {
            urlparams.Clear();
        }
    }

	/** struct of UPDATE_EXCEPTION_MSG */
    public struct ExceptionMsg
    {
        // 发送方类型。1：手机 2：网管服务器 3：PC客户端
        private int sourceType;

        // 发送方标识
        private String sourceModel;
        
        // 软件版本号
        private String sourceVersion;
        
        // 发送方标识
        private String sourceId;
        
        // 会话标识
        private String sessionId;
        
        // 接口类型. 1：普通请求包 2：应答包 3：通知
        private int msgType;
        
        // 消息序列号
        private String msgId;
        
        // 包签名秘钥版本号
        private int secretVersion;
        
        // MD5(sourceType+sourceId+msgType+msgId+secret)
        private String accessToken;  
        
        // 用户账号
        private String contact;

        // 手机操作系统版本
        private String sourceOsVersion;

        // 日志类型。1，控件BUG日志，2，手机崩溃日志，3，云端日志
        private String logType;
        
        // 手机型号
        private String sysModel;
        
        // 手机环境代码
        private String envInfo;
        
        /**
         * 错误码
         * errorCode="0" 成功上传
         * errorCode="1" 文件为空
         * errorCode="2" 日志类型不正确
         * errorCode="3" 文件生成错误
         */
        private int errorCode;
        
        // 错误描述
        private String errorMsg;

        /// <summary>
        /// MakeMD5MsgID sets this to the same hash it writes into msgId.
        /// </summary>
        private String checkId;
        
        // 客户端型号
        private String deviceModel;

        // 客户端版本
        private String deviceVersion;

        /// <summary>
        /// p and sendparam are rebuilt on every GetParam or GetuploadParam call, so earlier results
        /// are not reused.
        /// </summary>
        private PARAMS p;
        private String StrMD5;
        private UploadParameterType sendparam;
        /// <summary>
        /// Must run before GetParam or GetuploadParam, because a default struct has null strings
        /// and those methods call ToString on every field. sourceId falls back to a fixed
        /// twelve-character value only when MAC equals the empty string; a null MAC is copied as it
        /// is.
        /// </summary>
        public void Init()
        {
            sourceType = ServerMsg.SOURCETYPE_WINDOWS;
            sourceModel = "evrevo";
            sourceVersion = ServerMsg.SOURCEVERSION_WINDOWS;
			if(ServerMsg.MAC != "")
			{
                sourceId = ServerMsg.MAC;
			}
			else
			{
                sourceId = "FFFFFFFFFFFF";
			}
            sessionId = ServerMsg.SESSIONID_WINDOWS;
            msgType = ServerMsg.MSGTYPE_WINDOWS;
            secretVersion = ServerMsg.SECRETVERSION_WINDOWS;
            sourceOsVersion = ServerMsg.SOURCEOSSYSTEM_WINDOWS;
            logType = "";
            sysModel = "";
            envInfo = ServerMsg.ENVINFO;
            errorCode = 0;
            errorMsg = "";
            checkId = "";
            deviceModel = ServerMsg.DEVICEMODEL;
            deviceVersion = ServerMsg.DEVICEVERSION;
            msgId = "";
            accessToken = "";
            contact = "";
            StrMD5 = "";
            p = new PARAMS();
            sendparam = new UploadParameterType();
        }
        public void setContact(String m_contact)
        {
            contact = m_contact;
        }
        
        public void setlogtype(String m_Logtype)
        {
            logType = m_Logtype;
        }
        
        public void setmsgid(String m_msgid)
        {
            msgId = m_msgid;
        }

        public void setsystemmodel(String m_systemmodel)
        {
            sysModel = m_systemmodel;
        }        
        
        public void seterrorcode(int m_errcode)
        {
            errorCode = m_errcode;
        }
        
        public void seterrmsg(String m_errmsg)
        {
            errorMsg = m_errmsg;
        }
        
        public void setaccesstoken(String m_accesstoken)
        {
            accessToken = m_accesstoken;
        }

        public void setcheckid(String m_checkid)
        {
            checkId = m_checkid;
        }

        public String getcheckid()
        {
            return checkId;
        }

        /// <summary>
        /// Emits all nineteen fields. When rendered by getStringParams, the fields left empty by
        /// Init (logType, sysModel, errorMsg and checkId until set) are dropped, while errorCode 0
        /// becomes "0" and is kept; getStringBody keeps them all as "".
        /// </summary>
        public PARAMS GetParam()
        {
            p = new PARAMS();
            p.AddParam("sourceType", sourceType.ToString());
            p.AddParam("sourceModel", sourceModel.ToString());
            p.AddParam("sourceVersion", sourceVersion.ToString());
            p.AddParam("sourceId", sourceId.ToString());
            p.AddParam("sessionId", sessionId.ToString());
            p.AddParam("msgType", msgType.ToString());
            p.AddParam("msgId", msgId.ToString());
            p.AddParam("secretVersion", secretVersion.ToString());
            p.AddParam("accessToken", accessToken.ToString());
            p.AddParam("contact", contact.ToString());
            p.AddParam("sourceOsVersion", sourceOsVersion.ToString());
            p.AddParam("logType", logType.ToString());
            p.AddParam("sysModel", sysModel.ToString());
            p.AddParam("envInfo", envInfo.ToString());
            p.AddParam("errorCode", errorCode.ToString());
            p.AddParam("errorMsg", errorMsg.ToString());
            p.AddParam("checkId", checkId.ToString());
            p.AddParam("deviceModel", deviceModel.ToString());
            p.AddParam("deviceVersion", deviceVersion.ToString());

            return p;
        }

        /// <summary>
        /// Carries the same nineteen fields as GetParam, with the token-related ones first.
        /// </summary>
        public UploadParameterType GetuploadParam()
        {
            sendparam = new UploadParameterType();
            sendparam.PostParameters.Add("accessToken", accessToken.ToString());
            sendparam.PostParameters.Add("msgId", msgId.ToString());
            sendparam.PostParameters.Add("msgType", msgType.ToString());
            sendparam.PostParameters.Add("secretVersion", secretVersion.ToString());
            sendparam.PostParameters.Add("sourceId", sourceId.ToString());
            sendparam.PostParameters.Add("sourceModel", sourceModel.ToString());
            sendparam.PostParameters.Add("sourceType", sourceType.ToString());
            sendparam.PostParameters.Add("sourceVersion", sourceVersion.ToString());
            sendparam.PostParameters.Add("sessionId", sessionId.ToString());

            sendparam.PostParameters.Add("contact", contact.ToString());
            sendparam.PostParameters.Add("sourceOsVersion", sourceOsVersion.ToString());
            sendparam.PostParameters.Add("logType", logType.ToString());
            sendparam.PostParameters.Add("sysModel", sysModel.ToString());
            sendparam.PostParameters.Add("envInfo", envInfo.ToString());
            sendparam.PostParameters.Add("errorCode", errorCode.ToString());
            sendparam.PostParameters.Add("errorMsg", errorMsg.ToString());
            sendparam.PostParameters.Add("checkId", checkId.ToString());
            sendparam.PostParameters.Add("deviceModel", deviceModel.ToString());
            sendparam.PostParameters.Add("deviceVersion", deviceVersion.ToString());
            return sendparam;
        }

        /// <summary>
        /// Replaces msgId with the lowercase hex MD5 of msgId + SECRET and copies that into
        /// checkId; an empty msgId leaves both unchanged. Each call hashes the current msgId, so
        /// calling it twice hashes the hash. Encoding.Default depends on the platform, so non-ASCII
        /// text may hash differently on different systems.
        /// </summary>
        public void MakeMD5MsgID()
        {
            if (!String.IsNullOrEmpty(msgId))
            {
                System.Security.Cryptography.MD5 md5 = new System.Security.Cryptography.MD5CryptoServiceProvider(); 
                Byte[] fromData = System.Text.Encoding.Default.GetBytes(msgId + ServerMsg.SECRET); 
                Byte[] targetData = md5.ComputeHash(fromData); 
                md5.Dispose();
                StrMD5 = ""; 
                foreach (Byte b in targetData) 
                { 
                    // Each byte becomes two lowercase hex digits, e.g. 10 gives "0a", so the
                    // 16-byte digest gives 32 characters.
                    StrMD5 += String.Format("{0:x2}", b); 
                } 
                setmsgid(StrMD5);
                setcheckid(StrMD5);
            }
        }

        /// <summary>
        /// Hashes msgId first, so the token covers the hashed msgId. The int fields join the
        /// strings as decimal text: sourceType 3, sourceId "AB", msgType 1 gives "3AB1" + msgId +
        /// SECRET. If a check fails, accessToken keeps its old value ("" after Init) even though
        /// msgId was already rehashed. A second call rehashes msgId and gives a different token.
        /// </summary>
        public void MakeMD5Code()
        {
            MakeMD5MsgID();
            if (sourceType != 0 && !String.IsNullOrEmpty(sourceId) && msgType != 0 && !String.IsNullOrEmpty(msgId) && !String.IsNullOrEmpty(ServerMsg.SECRET))
            {
                System.Security.Cryptography.MD5 md5 = new System.Security.Cryptography.MD5CryptoServiceProvider(); 
                Byte[] fromData = System.Text.Encoding.Default.GetBytes(sourceType + sourceId + msgType + msgId + ServerMsg.SECRET); 
                Byte[] targetData = md5.ComputeHash(fromData); 
                md5.Dispose();
                StrMD5 = ""; 
                foreach (Byte b in targetData) 
                { 
                    StrMD5 += String.Format("{0:x2}", b); 
                } 
                setaccesstoken(StrMD5);
            }
        }
    }
}
