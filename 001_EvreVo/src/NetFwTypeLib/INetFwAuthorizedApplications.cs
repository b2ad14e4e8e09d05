/*
 * Allowed-program collection reached through INetFwProfile.AuthorizedApplications; Add registers
 * an entry, and foreach walks the existing ones.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace NetFwTypeLib
{
    [Guid("644EFD52-CCF9-486C-97A2-39F352570B30")]
    [TypeIdentifier]
    [ComImport]
    public interface INetFwAuthorizedApplications : IEnumerable
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        void Add([In, MarshalAs(UnmanagedType.Interface)] INetFwAuthorizedApplication app);
        /// <summary>
        /// DispId -4 is the standard new-enum member. The custom marshaler wraps the COM
        /// IEnumVARIANT as an IEnumerator, and new hides IEnumerable's method so this marshaling
        /// applies.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [DispId(-4)]
        new IEnumerator GetEnumerator();
    }
}
