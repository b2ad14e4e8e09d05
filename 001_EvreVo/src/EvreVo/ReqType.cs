namespace EvreVo
{
    /// <summary>
    /// POST is 0, so default(ReqType) and any unset field mean POST, not GET. NULL is what a new
    /// WorkCmd holds until its method is set.
    /// </summary>
    public enum ReqType
    {
        POST = 0,
        GET = 1,
        NULL = 2,

    }
}
