/*
 * Button sets numbered explicitly from 0 to 12; OK is 0, so default(DorderixMessageBoxButtons) and
 * any unset field mean OK.
 */
namespace EvreVo
{
    public enum DorderixMessageBoxButtons
    {
        OK = 0,
        OKCancel = 1,
        AbortRetryIgnore = 2,
        YesNoCancel = 3,
        YesNo = 4,
        RetryCancel = 5,
        CoverRetainSkip = 6,
        CoverCombineSkip = 7,
        CoverRetainSkipCheckBox = 8,
        CoverCombineSkipCheckBox = 9,
        RetrySkipCancelCheckBox = 10,
        YesNoCheckBox = 11,
        ToolTip = 12,

    }
}
