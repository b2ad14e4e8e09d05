namespace EvreVo
{
    /// <summary>
    /// POST is 0, so default(ReqType) and any unset field mean POST, not GET.
    /// </summary>
    public enum ReqType
    {
        POST = 0,
        GET = 1,

    }
}
