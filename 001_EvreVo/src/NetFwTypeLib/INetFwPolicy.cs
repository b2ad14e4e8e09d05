/*
 * Middle step from INetFwMgr.LocalPolicy to the INetFwProfile currently in force, where firewall
 * state and allowed programs are read or changed.
 */
using System;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace NetFwTypeLib
{
    [Guid("D46D2478-9AC9-4008-9DC7-5563CE5536CC")]
    [TypeIdentifier]
    [ComImport]
    public interface INetFwPolicy
    {
        [DispId(1)]
        INetFwProfile CurrentProfile { [MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.Interface)][DispId(1)] get; }
    }
}
