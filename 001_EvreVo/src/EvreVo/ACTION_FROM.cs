namespace EvreVo
{
    /// <summary>
    /// Where a request came from. FROM_DEFAULT is 0, so an unset value means the default source.
    /// </summary>
    public enum ACTION_FROM
    {
        FROM_DEFAULT = 0,
        FROM_FILELIST = 1,
        FORM_PUBLICLIST = 2,
        FROM_PATHITEM = 3,
    }
}
