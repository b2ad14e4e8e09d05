namespace EvreVo
{
    /// <summary>
    /// A parsed reply as posted to MessageManager.
    /// </summary>
    public class MSG
    {
        public CmdType cmdType;
        public PARAM_TYPE paramType;
        public ACTION_TYPE actionType;
        public ERR_CODE errCode;
        public ACTION_FROM from;
        public bool bFlag;
    }
}
