/*
 * One firewall profile, reached through INetFwPolicy.CurrentProfile. FirewallEnabled reads or
 * switches the firewall for this profile, and AuthorizedApplications returns the collection that
 * programs are added to.
 */
using System;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace NetFwTypeLib
{
    [Guid("174A0DDA-E9F9-449D-993B-21AB667CA456")]
    [TypeIdentifier]
    [ComImport]
    public interface INetFwProfile
    {
        [DispId(2)]
        bool FirewallEnabled { [MethodImpl(MethodImplOptions.InternalCall)][DispId(2)] get; [param: In][MethodImpl(MethodImplOptions.InternalCall)][DispId(2)] set; }
        [DispId(10)]
        INetFwAuthorizedApplications AuthorizedApplications { [MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.Interface)][DispId(10)] get; }
    }
}
