/*
 * Rule collection taken from INetFwPolicy2.Rules; Add registers a rule, and foreach enumerates the
 * existing ones.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace NetFwTypeLib
{
    [Guid("9C4C6277-5027-441E-AFAE-CA1F542DA009")]
    [TypeIdentifier]
    [ComImport]
    public interface INetFwRules : IEnumerable
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        void Add([In, MarshalAs(UnmanagedType.Interface)] INetFwRule rule);
        /// <summary>
        /// Enumerated through DispId -4 with a marshaler that wraps the COM IEnumVARIANT as an
        /// IEnumerator.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [DispId(-4)]
        new IEnumerator GetEnumerator();
    }
}
