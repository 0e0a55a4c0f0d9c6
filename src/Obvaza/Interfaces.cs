/*
 * Declares a COM interface over a storage of named streams and sub-storages, with the flag and
 * option enums its methods take. Every method returns the raw HRESULT as an int, so callers check
 * success themselves instead of catching exceptions. StorageMode and CommitOption are bit flags
 * combined with |. ModeOption and ChoiceOption are plain sequential values.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Obvaza
{
	/// <summary>
	/// InterfaceIsIUnknown binds each method to a native vtable slot after the three IUnknown
	/// entries purely by declaration order. Reordering, inserting or removing a method here calls
	/// the wrong native function.
	/// </summary>
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("0000000b-0000-0000-C000-000000000046")]
	internal interface ICompoundContainer
	{
		/// <summary>
		/// A negative return means failure, so ppstm should be used only after a non-negative
		/// result.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig)]
		[return :MarshalAs(UnmanagedType.I4)]int OpenStream([In][MarshalAs(UnmanagedType.LPWStr)]string pwcsName, [In]StorageMode grfMode, [In]int reserved1, [In]int reserved2, out System.Runtime.InteropServices.ComTypes.IStream ppstm);
		
		[MethodImpl(MethodImplOptions.PreserveSig)]
		[return :MarshalAs(UnmanagedType.I4)]
        int OpenStreamAt([In][MarshalAs(UnmanagedType.LPWStr)]string pwcsName, [In]
		IntPtr reserved, [In]
		StorageMode grfMode, [In]
		int reserved2, out System.Runtime.InteropServices.ComTypes.IStream ppstm);
		
		[MethodImpl(MethodImplOptions.PreserveSig)]
		[return :MarshalAs(UnmanagedType.I4)]
        int CreateSubStorage([In][MarshalAs(UnmanagedType.LPWStr)]string pwcsName, [In]
		StorageMode grfMode, [In]
		int reserved1, [In]
		int reserved2, out ICompoundContainer ppstgOpen);
		
		[MethodImpl(MethodImplOptions.PreserveSig)]
		[return :MarshalAs(UnmanagedType.I4)]
        int OpenSubStorage([In][MarshalAs(UnmanagedType.LPWStr)]string pwcsName, [MarshalAs(UnmanagedType.Interface)]
		[In]
		ICompoundContainer pstgPriority, [In]
		StorageMode grfMode, [In]
		int reserved1, [In]
		int reserved2, out ICompoundContainer ppstgOpen);
		
		/// <summary>
		/// The ciidExclude and Guid[] arguments are passed through the interop marshaller unchanged.
		/// Both belong to the same call and must stay in this position.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig)]
		[return :MarshalAs(UnmanagedType.I4)]
        int CopyExcludingInterfaces([In][MarshalAs(UnmanagedType.I4)]int ciidExclude,
		[In]Guid[] rgiid,
		[In]string[] rgwszNames, [MarshalAs(UnmanagedType.Interface)]
		[In]
		ICompoundContainer paenum);
		
		[MethodImpl(MethodImplOptions.PreserveSig)]
		[return :MarshalAs(UnmanagedType.I4)]
        int MoveElement([In][MarshalAs(UnmanagedType.LPWStr)]string pwcsName, [MarshalAs(UnmanagedType.Interface)]
		[In]
		ICompoundContainer pstgDest, [In][MarshalAs(UnmanagedType.LPWStr)]
		string pwcsNewName, [In]
		StorageMode snbExclude);
		
		[MethodImpl(MethodImplOptions.PreserveSig)]
		[return :MarshalAs(UnmanagedType.I4)]
		int Commit([In]
		CommitOption grfCommitFlags);
		
		[MethodImpl(MethodImplOptions.PreserveSig)]
		[return :MarshalAs(UnmanagedType.I4)]
		int Revert();
		
		/// <summary>
		/// The enumerator comes back as a plain object, so callers must cast it to the interface
		/// they need.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig)]
        [return: MarshalAs(UnmanagedType.I4)]
		int EnumerateElements([In][MarshalAs(UnmanagedType.I4)]int reserved1, [In]IntPtr reserved2, [MarshalAs(UnmanagedType.I4)]
		[In]int reserved3, [MarshalAs(UnmanagedType.Interface)]out object ppenum);
		
		[return :MarshalAs(UnmanagedType.I4)]
		[MethodImpl(MethodImplOptions.PreserveSig)]
        int DestroyElement([In][MarshalAs(UnmanagedType.LPWStr)]string pwcsName);
		
		[MethodImpl(MethodImplOptions.PreserveSig)]
        [return: MarshalAs(UnmanagedType.I4)]
		int RenameElement([In][MarshalAs(UnmanagedType.LPWStr)]string pwcsOldName, [In][MarshalAs(UnmanagedType.LPWStr)]string pwcsNewName);
		
		[MethodImpl(MethodImplOptions.PreserveSig)]
        [return: MarshalAs(UnmanagedType.I4)]
		int SetElementTimes([In][MarshalAs(UnmanagedType.LPWStr)]string pwcsName, [In]
		System.Runtime.InteropServices.ComTypes.FILETIME lpFileTime,[In] 
		System.Runtime.InteropServices.ComTypes.FILETIME lpFileTime2, [In]
		System.Runtime.InteropServices.ComTypes.FILETIME lpFileTime3);
		
		/// <summary>
		/// MarshalAs LPStruct passes the Guid as a pointer to a GUID rather than as 16 bytes by
		/// value.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig)]
        [return: MarshalAs(UnmanagedType.I4)]
		int SetClass([In][MarshalAs(UnmanagedType.LPStruct)]Guid guid0);
		
		[return :MarshalAs(UnmanagedType.I4)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
		int SetStateBits([In]int grfStateBits, [In][MarshalAs(UnmanagedType.I4)]
		int grfMask);
		
		[MethodImpl(MethodImplOptions.PreserveSig)]
		[return :MarshalAs(UnmanagedType.I4)]
		int GetStatistics(out System.Runtime.InteropServices.ComTypes.STATSTG pstatstg, [In][MarshalAs(UnmanagedType.I4)]
		int grfStatFlag);
	}



    /// <summary>
    /// ModeNone, ModeAlias10 and ModeAlias11 all equal 0. HasFlag on any of them is therefore
    /// always true, and the name printed for 0 can be any of the three.
    /// </summary>
    [Flags]
    internal enum StorageMode : int
    {
        ModeNone = 0,
        ModeBit1 = 1,
        ModeAlias10 = 0,
        ModeAlias11 = 0,
        ModeBit16 = 65536,
        ModeBit20 = 1048576,
        ModeBit21 = 2097152,
        ModeBit27 = 134217728,
        ModeBit22 = 4194304,
        ModeBit26 = 67108864,
        ModeBit2 = 2,
        ModeBit6 = 64,
        /// <summary>
        /// 48 is ModeBit4 | ModeBit5 (16 + 32), so HasFlag with it is true only when both bits are
        /// set.
        /// </summary>
        ModeBits48 = 48,
        ModeBit5 = 32,
        ModeBit4 = 16,
        ModeBit18 = 262144,
        ModeBit12 = 4096,
        ModeBit17 = 131072
    }

    /// <summary>
    /// Each member is a distinct power of two, so values combine without overlap; for example,
    /// CommitOne | CommitFour = 5.
    /// </summary>
    [Flags]
    internal enum CommitOption : int
    {
        CommitNone = 0,
        CommitOne = 1,
        CommitTwo = 2,
        CommitFour = 4,
        CommitEight = 8
    }
    /// <summary>
    /// Not marked Flags, so combining members gives no new meaning. For example, StateOne |
    /// StateTwo is 3, equal to StateThree.
    /// </summary>
    internal enum ModeOption : int
    {
        StateZero = 0,
        StateOne,
        StateTwo,
        StateThree
    }
    /// <summary>
    /// ChoiceSecond takes the value 1 from its position after ChoiceFirst = 0.
    /// </summary>
    internal enum ChoiceOption : int
    {
        ChoiceFirst = 0,
        ChoiceSecond
    }
}
