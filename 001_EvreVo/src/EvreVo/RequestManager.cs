using System;
using System.Windows.Forms;
using WebRequestAPP;
using EvreVo;
using System.IO;   
namespace EvreVo
{
    public class RequestManager
    {
        public static void RequestInit()
        {
            // Loopback address, so the commands below reach a service on the same machine;
            // ThreadManager and HttpUtility get the same host and port 20443 so both talk to that
            // one endpoint.
            string ip = "127.0.0.1";
            ThreadManager.InitThreadManager(ip, 20443);
            WebRequestAPP.HttpUtility.InitServer(ip, 20443, 80);
            // Runs only after both components have been given their endpoint.
            AESCode.GetPortFromini();
        }

        /// <summary>
        /// Should follow RequestInit, since the thread manager has to be given its address before
        /// it starts.
        /// </summary>
        public static void Requeststart()
        {
            ThreadManager.Start();
        }
        /// <summary>
        /// Whole seconds since the Unix epoch in UTC, as a decimal string. Convert.ToInt64 rounds
        /// the double to the nearest integer rather than truncating, so 100.6 seconds past the
        /// epoch gives "101" and 100.4 gives "100".
        /// </summary>
        public static string GetTimeStamp()
        {
            return Convert.ToInt64((DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds).ToString();
        }
        /// <summary>
        /// Stops the thread manager by force; commands still waiting in its queue may never be
        /// sent.
        /// </summary>
        public static void RequestClose()
        {
            ThreadManager.ThreadForceStop();
        }
        /// <summary>
        /// Queues a get_sys_status command. The true result only says AddRequest accepted it;
        /// strRet starts empty and nothing here reads a reply. The same build-and-queue pattern
        /// repeats in the methods below, which differ only in action string, ACTION_TYPE and extra
        /// parameters.
        /// </summary>
        public static bool GetSysStatus()
        {
            bool ret = false;
            WorkCmd cmd = new WorkCmd();
            STR_URL urlHead;
            urlHead = new STR_URL();
            // Resets the fresh URL object before its file and parameters are filled in.
            urlHead.Clear();
            urlHead.strFile = "native";
            urlHead.urlparams.AddParam("access_token", DataInfoManager.GetMD5Code());
            urlHead.urlparams.AddParam("action", "get_sys_status");
            cmd.nMethod = ReqType.GET;
            // The parameter string is built once here, so the token value is fixed at queue time.
            cmd.strParam = urlHead.GetUrl(1);
            cmd.strRet = "";
            cmd.cmdType = CmdType.NATIVE;
            cmd.paramType = PARAM_TYPE.ACTION;
            // The ACTION_TYPE should match the "action" string above, because both describe the
            // same operation on the command.
            cmd.actionType = ACTION_TYPE.GET_SYS_STATUS;
            cmd.errType = ERR_CODE.OPERATION_FAILED;
            ret = ThreadManager.AddRequest(cmd);

            return ret;
        }
        public static bool GetSysInfo()
        {
            bool ret = false;
            WorkCmd cmd = new WorkCmd();
            STR_URL urlHead;
            urlHead = new STR_URL();
            urlHead.Clear();
            urlHead.strFile = "native";
            urlHead.urlparams.AddParam("access_token", DataInfoManager.GetMD5Code());
            urlHead.urlparams.AddParam("action", "get_sys_info");
            cmd.nMethod = ReqType.GET;
            cmd.strParam = urlHead.GetUrl(1);
            cmd.strRet = "";
            cmd.cmdType = CmdType.NATIVE;
            cmd.paramType = PARAM_TYPE.ACTION;
            cmd.actionType = ACTION_TYPE.GET_SYS_INFO;
            cmd.errType = ERR_CODE.OPERATION_FAILED;
            ret = ThreadManager.AddRequest(cmd);

            return ret;
        }
        /// <summary>
        /// Same flow with action get_update_version_desc.
        /// </summary>
        public static bool GetUpdateDesc()
        {
            bool ret = false;
            WorkCmd cmd = new WorkCmd();
            STR_URL urlHead;
            urlHead = new STR_URL();
            urlHead.Clear();
            urlHead.strFile = "native";
            urlHead.urlparams.AddParam("access_token", DataInfoManager.GetMD5Code());
            urlHead.urlparams.AddParam("action", "get_update_version_desc");
            cmd.nMethod = ReqType.GET;
            cmd.strParam = urlHead.GetUrl(1);
            cmd.strRet = "";
            cmd.cmdType = CmdType.NATIVE;
            cmd.paramType = PARAM_TYPE.ACTION;
            cmd.actionType = ACTION_TYPE.GET_UPDATE_VERSION_DESC;
            cmd.errType = ERR_CODE.OPERATION_FAILED;
            ret = ThreadManager.AddRequest(cmd);

            return ret;
        }
        /// <summary>
        /// Queues exit_server. Since it goes through the same queue, commands queued earlier are
        /// ahead of it in the queue.
        /// </summary>
        public static bool ExitServer()
        {
            bool ret = false;
            WorkCmd cmd = new WorkCmd();
            STR_URL urlHead;
            urlHead = new STR_URL();
            urlHead.Clear();
            urlHead.strFile = "native";
            urlHead.urlparams.AddParam("access_token", DataInfoManager.GetMD5Code());
            urlHead.urlparams.AddParam("action", "exit_server");
            cmd.nMethod = ReqType.GET;
            cmd.strParam = urlHead.GetUrl(1);
            cmd.strRet = "";
            cmd.cmdType = CmdType.NATIVE;
            cmd.paramType = PARAM_TYPE.ACTION;
            cmd.actionType = ACTION_TYPE.EXIT_SERVER;
            cmd.errType = ERR_CODE.OPERATION_FAILED;
            ret = ThreadManager.AddRequest(cmd);
            return ret;
        }
        /// <summary>
        /// Same flow with action dl_new_firmver.
        /// </summary>
        public static bool GetUpdatefirmver()
        {
            bool ret = false;
            WorkCmd cmd = new WorkCmd();
            STR_URL urlHead;
            urlHead = new STR_URL();
            urlHead.Clear();
            urlHead.strFile = "native";
            urlHead.urlparams.AddParam("access_token", DataInfoManager.GetMD5Code());
            urlHead.urlparams.AddParam("action", "dl_new_firmver");
            cmd.nMethod = ReqType.GET;
            cmd.strParam = urlHead.GetUrl(1);
            cmd.strRet = "";
            cmd.cmdType = CmdType.NATIVE;
            cmd.paramType = PARAM_TYPE.ACTION;
            cmd.actionType = ACTION_TYPE.DL_NEW_FIRMVER;
            cmd.errType = ERR_CODE.OPERATION_FAILED;
            ret = ThreadManager.AddRequest(cmd);

            return ret;
        }
        
        /// <summary>
        /// Sends Path as the "path" query parameter; any escaping is left to STR_URL.
        /// </summary>
        public static bool SetStorPath(string Path)
        {
            bool ret = false;
            WorkCmd cmd = new WorkCmd();
            STR_URL urlHead;
            urlHead = new STR_URL();
            urlHead.Clear();
            urlHead.strFile = "native";
            urlHead.urlparams.AddParam("access_token", DataInfoManager.GetMD5Code());
            urlHead.urlparams.AddParam("path", Path);
            urlHead.urlparams.AddParam("action", "set_native_storpath");
            cmd.nMethod = ReqType.GET;
            cmd.strParam = urlHead.GetUrl(1);
            cmd.strRet = "";
            cmd.cmdType = CmdType.NATIVE;
            cmd.paramType = PARAM_TYPE.ACTION;
            cmd.actionType = ACTION_TYPE.SET_STOR_PATH;
            cmd.errType = ERR_CODE.OPERATION_FAILED;
            ret = ThreadManager.AddRequest(cmd);

            return ret;
        }
       
        /// <summary>
        /// Source and destination go out as "psrc" and "pdest", in that order, ahead of the action
        /// parameter.
        /// </summary>
        public static bool ChangeStorPath(string SoucePath, string DestPath)
        {
            bool ret = false;
            WorkCmd cmd = new WorkCmd();
            STR_URL urlHead;
            urlHead = new STR_URL();
            urlHead.Clear();
            urlHead.strFile = "native";
            urlHead.urlparams.AddParam("access_token", DataInfoManager.GetMD5Code());
            urlHead.urlparams.AddParam("psrc", SoucePath);
            urlHead.urlparams.AddParam("pdest", DestPath);
            urlHead.urlparams.AddParam("action", "change_native_storpath");
            cmd.nMethod = ReqType.GET;
            cmd.strParam = urlHead.GetUrl(1);
            cmd.strRet = "";
            cmd.cmdType = CmdType.NATIVE;
            cmd.paramType = PARAM_TYPE.ACTION;
            cmd.actionType = ACTION_TYPE.CHG_NATIVE_STORPATH;
            cmd.errType = ERR_CODE.OPERATION_FAILED;
            ret = ThreadManager.AddRequest(cmd);

            return ret;
        }
        /// <summary>
        /// Note the mixed-case ACTION_TYPE member Get_NATIVE_STORPATH used below.
        /// </summary>
        public static bool Getstorpath()
        {
            bool ret = false;
            WorkCmd cmd = new WorkCmd();
            STR_URL urlHead;
            urlHead = new STR_URL();
            urlHead.Clear();
            urlHead.strFile = "native";
            urlHead.urlparams.AddParam("access_token", DataInfoManager.GetMD5Code());
            urlHead.urlparams.AddParam("action", "get_native_storpath");
            cmd.nMethod = ReqType.GET;
            cmd.strParam = urlHead.GetUrl(1);
            cmd.strRet = "";
            cmd.cmdType = CmdType.NATIVE;
            cmd.paramType = PARAM_TYPE.ACTION;
            cmd.actionType = ACTION_TYPE.Get_NATIVE_STORPATH;
            cmd.errType = ERR_CODE.OPERATION_FAILED;
            
            ret = ThreadManager.AddRequest(cmd);

            return ret;
        }
        /// <summary>
        /// Unlike the methods above, the Make… and …Url methods queue nothing. They return the
        /// STR_URL so the caller sends it. The access token is read when the URL is built, so a URL
        /// kept for later still carries the token of that moment.
        /// </summary>
        public static STR_URL MakeGetSysInfoUrl()
        {
            STR_URL urlHead = new STR_URL();
            urlHead.Clear();
            urlHead.strFile = "native";
            urlHead.urlparams.AddParam("access_token", DataInfoManager.GetMD5Code());
            urlHead.urlparams.AddParam("action", "get_sys_info");
            return urlHead;
        }
        public static STR_URL MakeExitServerUrl()
        {
            STR_URL urlHead;
            urlHead = new STR_URL();
            urlHead.Clear();
            urlHead.strFile = "native";
            urlHead.urlparams.AddParam("access_token", DataInfoManager.GetMD5Code());
            urlHead.urlparams.AddParam("action", "exit_server");
            return urlHead;
        }
        /// <summary>
        /// Builds restart_server; there is no queued counterpart in this class.
        /// </summary>
        public static STR_URL MakerebootServerUrl()
        {
            STR_URL urlHead;
            urlHead = new STR_URL();
            urlHead.Clear();
            urlHead.strFile = "native";
            urlHead.urlparams.AddParam("access_token", DataInfoManager.GetMD5Code());
            urlHead.urlparams.AddParam("action", "restart_server");
            return urlHead;
        }
        
        /// <summary>
        /// URL-only form of SetStorPath with the same parameter order.
        /// </summary>
        public static STR_URL MakeSetStorPathUrl(string path)
        {
            STR_URL urlHead;
            urlHead = new STR_URL();
            urlHead.Clear();
            urlHead.strFile = "native";
            urlHead.urlparams.AddParam("access_token", DataInfoManager.GetMD5Code());
            urlHead.urlparams.AddParam("path", path);
            urlHead.urlparams.AddParam("action", "set_native_storpath");
            return urlHead;
        }
        /// <summary>
        /// URL-only form of ChangeStorPath; parameters are psrc, pdest, then action.
        /// </summary>
        public static STR_URL MakeChangeStorPathUrl(string sourcepath,string destpath)
        {
            STR_URL urlHead;
            urlHead = new STR_URL();
            urlHead.Clear();
            urlHead.strFile = "native";
            urlHead.urlparams.AddParam("access_token", DataInfoManager.GetMD5Code());
            urlHead.urlparams.AddParam("psrc", sourcepath);
            urlHead.urlparams.AddParam("pdest", destpath);
            urlHead.urlparams.AddParam("action", "change_native_storpath");
            return urlHead;
        }
        /// <summary>
        /// Encodes the flag as mode "1" for true and "0" for false, added after the action
        /// parameter.
        /// </summary>
        public static STR_URL SetorbwebUrl(bool sta)
        {
            STR_URL urlHead;
            urlHead = new STR_URL();
            urlHead.Clear();
            urlHead.strFile = "native";
            urlHead.urlparams.AddParam("access_token", DataInfoManager.GetMD5Code());
            urlHead.urlparams.AddParam("action", "set_remote_state");
            if (sta)
            {
                urlHead.urlparams.AddParam("mode", "1");
            }
            else
            {
                urlHead.urlparams.AddParam("mode", "0");
            }
            return urlHead;
        }
        /// <summary>
        /// Read counterpart of SetorbwebUrl, with action get_remote_state and no mode.
        /// </summary>
        public static STR_URL GetorbwebUrl()
        {
            STR_URL urlHead;
            urlHead = new STR_URL();
            urlHead.Clear();
            urlHead.strFile = "native";
            urlHead.urlparams.AddParam("access_token", DataInfoManager.GetMD5Code());
            urlHead.urlparams.AddParam("action", "get_remote_state");
            return urlHead;
        }
        /// <summary>
        /// Builds get_inet_state; only a URL-building form exists here.
        /// </summary>
        public static STR_URL GetNetStausUrl()
        {
            STR_URL urlHead;
            urlHead = new STR_URL();
            urlHead.Clear();
            urlHead.strFile = "native";
            urlHead.urlparams.AddParam("access_token", DataInfoManager.GetMD5Code());
            urlHead.urlparams.AddParam("action", "get_inet_state");
            return urlHead;
        }
        public static STR_URL MakeGetSysStatusUrl()
        {
            STR_URL urlHead = new STR_URL();
            urlHead.Clear();
            urlHead.strFile = "native";
            urlHead.urlparams.AddParam("access_token", DataInfoManager.GetMD5Code());
            urlHead.urlparams.AddParam("action", "get_sys_status");
            return urlHead;
        }
        
        /// <summary>
        /// Builds the same dl_new_firmver request as GetUpdatefirmver, but returns it unsent.
        /// </summary>
        public static STR_URL MakeUpRateUrl()
        {
            STR_URL urlHead;
            urlHead = new STR_URL();
            urlHead.strFile = "native";
            urlHead.urlparams.AddParam("access_token", DataInfoManager.GetMD5Code());
            urlHead.urlparams.AddParam("action", "dl_new_firmver");
            return urlHead;
        }
        /// <summary>
        /// URL-only form of GetUpdateDesc.
        /// </summary>
        public static STR_URL MakeGetNewInfo()
        {
            STR_URL urlHead;
            urlHead = new STR_URL();
            urlHead.strFile = "native";
            urlHead.urlparams.AddParam("access_token", DataInfoManager.GetMD5Code());
            urlHead.urlparams.AddParam("action", "get_update_version_desc");
            return urlHead;
        }
        /// <summary>
        /// Overwrites any Url already on MSG with the HTTPS log endpoint on ServerMsg.SERVER. It
        /// then hands MSG to the service-request path of ThreadManager, not AddRequest, and returns
        /// only whether it was accepted.
        /// </summary>
        public static bool SendServerLog(UploadParameterType MSG)
        {
            bool ret = false;
            MSG.Url="https://"+ServerMsg.SERVER+"/log/upload";
            ret = ThreadManager.AddServeceRequest(MSG);
            return ret;
        }
        
        /// <summary>
        /// Packs one error report into an ExceptionMsg, turns it into upload parameters, optionally
        /// attaches a file, and sends it through SendServerLog.
        /// </summary>
        public static void SendMSGTOServer(string contact, string logtype, string Systemmodel, int errcod, string errmsg, bool sendtodevice, string filepath = null, Stream filestream = null)
        {
            // The message id is the local time's default string form followed by ServerMsg.MAC.
            // Its format depends on the current culture and has one-second resolution, so two
            // reports in the same second from one machine get the same id.
            string msgid = System.DateTime.Now.ToString() + ServerMsg.MAC;

            ExceptionMsg uploadmsg = new ExceptionMsg();
            uploadmsg.Init();
            uploadmsg.setmsgid(msgid);
            uploadmsg.setContact(contact);
            uploadmsg.setlogtype(logtype);
            uploadmsg.setsystemmodel(Systemmodel);
            uploadmsg.seterrorcode(errcod);
            uploadmsg.seterrmsg(errmsg);
            // Called after every field is set, so the MD5 code covers the values above; setting a
            // field later would not be reflected in it.
            uploadmsg.MakeMD5Code();
            UploadParameterType parameter = uploadmsg.GetuploadParam();
            // A file is attached only when both a non-empty path and a stream are given; with
            // either one missing the report goes out without a file.
            if(!string.IsNullOrEmpty(filepath)&&filestream!=null)
            {
                parameter.FileNameValue = filepath;
                parameter.UploadStream = filestream;
                // Rewinds so the whole stream is uploaded even if the caller has already read or
                // written it. A non-seekable stream makes this setter throw NotSupportedException,
                // and the report is then not sent.
                parameter.UploadStream.Position = 0;
            }
            SendServerLog(parameter);
        }
        
    }
}
