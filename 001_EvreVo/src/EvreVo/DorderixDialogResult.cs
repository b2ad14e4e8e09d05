/*
 * Only None is numbered and the rest count up from it: OK is 1, Combine is 11.
 */
namespace EvreVo
{
    public enum DorderixDialogResult
    {
        None = 0,
        OK,
        Cancel,
        Abort,
        Retry,
        Ignore,
        Yes,
        No,
        Cover,
        Retain,
        Skip,
        Combine

    }
}
