/*
 * Declares the Windows Script Host shortcut object as a COM interface, letting managed code set a
 * shortcut's target, working folder, icon, window style and description and then write it to disk.
 * Strings cross as BSTRs, and Guid with TypeIdentifier let the runtime treat this as the same type
 * as other declarations with that identity.
 */
using System;
using System.Reflection;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace IWshRuntimeLibrary
{
    [Guid("F935DC23-1CF0-11D0-ADB9-00C04FD58A0B")]
    [DefaultMember("FullName")]
    [TypeIdentifier]
    [ComImport]
    public interface IWshShortcut
    {
        /// <summary>
        /// FullName is the default member, matching DispId 0, and is read-only.
        /// </summary>
        [DispId(0)]
        string FullName { [MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.BStr)][DispId(0)] get; }
        [DispId(1001)]
        string Description { [MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.BStr)][DispId(1001)] get; [param: In, MarshalAs(UnmanagedType.BStr)][MethodImpl(MethodImplOptions.InternalCall)][DispId(1001)] set; }
        [DispId(1003)]
        string IconLocation { [MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.BStr)][DispId(1003)] get; [param: In, MarshalAs(UnmanagedType.BStr)][MethodImpl(MethodImplOptions.InternalCall)][DispId(1003)] set; }
        [DispId(1005)]
        string TargetPath { [MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.BStr)][DispId(1005)] get; [param: In, MarshalAs(UnmanagedType.BStr)][MethodImpl(MethodImplOptions.InternalCall)][DispId(1005)] set; }
        /// <summary>
        /// Uses show-window values such as 1 normal, 3 maximized and 7 minimized.
        /// </summary>
        [DispId(1006)]
        int WindowStyle { [MethodImpl(MethodImplOptions.InternalCall)][DispId(1006)] get; [param: In][MethodImpl(MethodImplOptions.InternalCall)][DispId(1006)] set; }
        [DispId(1007)]
        string WorkingDirectory { [MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.BStr)][DispId(1007)] get; [param: In, MarshalAs(UnmanagedType.BStr)][MethodImpl(MethodImplOptions.InternalCall)][DispId(1007)] set; }
        /// <summary>
        /// Writes the shortcut file; settings made before this call stay only on the COM object.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2001)]
        void Save();
    }
}
