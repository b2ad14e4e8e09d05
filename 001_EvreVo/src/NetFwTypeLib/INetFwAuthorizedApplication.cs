/*
 * Describes one entry in the older firewall API's per-profile list of allowed programs: a name,
 * the executable's path and whether the entry is active. An object holding these values is passed
 * to INetFwAuthorizedApplications.Add to register it, with strings marshalled as BSTRs.
 */
using System;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace NetFwTypeLib
{
    [Guid("B5E64FFA-C2C5-444E-A301-FB5E00018050")]
    [TypeIdentifier]
    [ComImport]
    public interface INetFwAuthorizedApplication
    {
        [DispId(1)]
        string Name { [MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.BStr)][DispId(1)] get; [param: In, MarshalAs(UnmanagedType.BStr)][MethodImpl(MethodImplOptions.InternalCall)][DispId(1)] set; }
        [DispId(2)]
        string ProcessImageFileName { [MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.BStr)][DispId(2)] get; [param: In, MarshalAs(UnmanagedType.BStr)][MethodImpl(MethodImplOptions.InternalCall)][DispId(2)] set; }
        [DispId(6)]
        bool Enabled { [MethodImpl(MethodImplOptions.InternalCall)][DispId(6)] get; [param: In][MethodImpl(MethodImplOptions.InternalCall)][DispId(6)] set; }
    }
}
