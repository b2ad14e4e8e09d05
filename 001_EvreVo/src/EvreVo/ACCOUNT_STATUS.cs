namespace EvreVo
{
    /// <summary>
    /// LOGINOUT is 0, so an unset status means logged out.
    /// </summary>
    public enum ACCOUNT_STATUS
    {
        LOGINOUT = 0,
        LOGIN = 1,
        LOGIN_CNANGE = 2,
    }
}
