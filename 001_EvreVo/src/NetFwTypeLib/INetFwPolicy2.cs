/*
 * Newer firewall policy interface, declared here with only Rules, the INetFwRules collection that
 * rule objects are added to and read from.
 */
using System;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace NetFwTypeLib
{
    [Guid("98325047-C671-4174-8D81-DEFCD3F03186")]
    [TypeIdentifier]
    [ComImport]
    public interface INetFwPolicy2
    {
        [DispId(7)]
        INetFwRules Rules { [MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.Interface)][DispId(7)] get; }
    }
}
