/*
 * Describes one rule of the newer firewall API: its properties are set and the object is passed to
 * INetFwRules.Add, which is reached from INetFwPolicy2.Rules. A rule pairs an application path,
 * protocol and direction with an allow or block action, and can be named, described, grouped and
 * switched on or off. Strings cross as BSTRs, while Direction and Action use the
 * NET_FW_RULE_DIRECTION_ and NET_FW_ACTION_ enums.
 */
using System;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace NetFwTypeLib
{
    [Guid("AF230D27-BABA-4E42-ACED-F524F22CFCE2")]
    [TypeIdentifier]
    [ComImport]
    public interface INetFwRule
    {
        [DispId(1)]
        string Name { [MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.BStr)][DispId(1)] get; [param: In, MarshalAs(UnmanagedType.BStr)][MethodImpl(MethodImplOptions.InternalCall)][DispId(1)] set; }
        [DispId(2)]
        string Description { [MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.BStr)][DispId(2)] get; [param: In, MarshalAs(UnmanagedType.BStr)][MethodImpl(MethodImplOptions.InternalCall)][DispId(2)] set; }
        [DispId(3)]
        string ApplicationName { [MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.BStr)][DispId(3)] get; [param: In, MarshalAs(UnmanagedType.BStr)][MethodImpl(MethodImplOptions.InternalCall)][DispId(3)] set; }
        /// <summary>
        /// Takes an IP protocol number, e.g. 6 for TCP or 17 for UDP.
        /// </summary>
        [DispId(5)]
        int Protocol { [MethodImpl(MethodImplOptions.InternalCall)][DispId(5)] get; [param: In][MethodImpl(MethodImplOptions.InternalCall)][DispId(5)] set; }
        [DispId(11)]
        NET_FW_RULE_DIRECTION_ Direction { [MethodImpl(MethodImplOptions.InternalCall)][DispId(11)] get; [param: In][MethodImpl(MethodImplOptions.InternalCall)][DispId(11)] set; }
        /// <summary>
        /// Comma-separated list of interface kinds such as LAN, Wireless or RemoteAccess, or All.
        /// </summary>
        [DispId(13)]
        string InterfaceTypes { [MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.BStr)][DispId(13)] get; [param: In, MarshalAs(UnmanagedType.BStr)][MethodImpl(MethodImplOptions.InternalCall)][DispId(13)] set; }
        [DispId(14)]
        bool Enabled { [MethodImpl(MethodImplOptions.InternalCall)][DispId(14)] get; [param: In][MethodImpl(MethodImplOptions.InternalCall)][DispId(14)] set; }
        [DispId(15)]
        string Grouping { [MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.BStr)][DispId(15)] get; [param: In, MarshalAs(UnmanagedType.BStr)][MethodImpl(MethodImplOptions.InternalCall)][DispId(15)] set; }
        /// <summary>
        /// Sets whether matching traffic is allowed or blocked; enum value 0 means block.
        /// </summary>
        [DispId(18)]
        NET_FW_ACTION_ Action { [MethodImpl(MethodImplOptions.InternalCall)][DispId(18)] get; [param: In][MethodImpl(MethodImplOptions.InternalCall)][DispId(18)] set; }
    }
}
