/*
 * Rule directions start at 1, so 0 names no direction; NET_FW_RULE_DIR_MAX is a bound, not a
 * direction.
 */
using System.Runtime;
using System.Runtime.InteropServices;

namespace NetFwTypeLib
{
    [TypeIdentifier("58fbcf7c-e7a9-467c-80b3-fc65e8fcca08", "NetFwTypeLib.NET_FW_RULE_DIRECTION_")]
    public enum NET_FW_RULE_DIRECTION_
    {
        NET_FW_RULE_DIR_IN = 1,
        NET_FW_RULE_DIR_OUT = 2,
        NET_FW_RULE_DIR_MAX = 3
    }
}
