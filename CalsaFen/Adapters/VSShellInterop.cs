/*
 * Declares COM interop types: an imported interface whose five methods receive host objects as
 * IDispatch pointers and a by-reference SAFEARRAY of VARIANTs, and an enum of numbered argument
 * kinds. Nothing here holds state or has a body. The runtime builds the call wrapper from the
 * interface declaration, so a COM object cast to it is reached through QueryInterface with the
 * GUID below. The enum is a plain set of integer names.
 */
namespace CalsaFen.Adapters {
    using System;
    using System.Windows.Forms;
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// ComImport without an InterfaceType attribute makes the interface dual by default, so these
    /// methods fill vtable slots after the IDispatch ones, in declaration order; reordering,
    /// inserting or removing a method shifts those slots and sends calls to the wrong native
    /// method.
    /// </summary>
    [ComImport()]
    [Guid("B65AD801-ABAF-11D0-BB8B-00A0C90F2744")]
    internal interface IDTExtensibility2 {
        
        /// <summary>
        /// The application and add-in instance arrive as IDispatch pointers, and custom is a by-ref
        /// SAFEARRAY of VARIANT that maps to a System.Array whose elements are marshaled to managed
        /// objects.
        /// </summary>
        void OnConnection([In()] [MarshalAs(UnmanagedType.IDispatch)] object application, [In()] ConnectMode connectMode, [In()] [MarshalAs(UnmanagedType.IDispatch)] object addInInst, [In()] [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_VARIANT)] ref Array custom);
        
        /// <summary>
        /// removeMode crosses as its enum's integer value; custom is marshaled as in OnConnection.
        /// </summary>
        void OnDisconnection([In()] DisconnectMode removeMode, [In()] [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_VARIANT)] ref Array custom);
        
        void OnAddInsUpdate([In()] [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_VARIANT)] ref Array custom);
        
        void OnStartupComplete([In()] [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_VARIANT)] ref Array custom);
        
        void OnBeginShutdown([In()] [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_VARIANT)] ref Array custom);
    }
    
    /// <summary>
    /// Each member's value equals its numeric suffix, giving a contiguous range of 111 names from 0
    /// through 110; for example (ArgumentKind)42 is Kind42, while casting 111 compiles and yields
    /// an unnamed value that ToString prints as the bare number.
    /// </summary>
    internal enum ArgumentKind {
        
        Kind0 = 0,
        
        Kind1 = 1,
        
        Kind2 = 2,
        
        Kind3 = 3,
        
        Kind4 = 4,
        
        Kind5 = 5,
        
        Kind6 = 6,
        
        Kind7 = 7,
        
        Kind8 = 8,
        
        Kind9 = 9,
        
        Kind10 = 10,
        
        Kind11 = 11,
        
        Kind12 = 12,
        
        Kind13 = 13,
        
        Kind14 = 14,
        
        Kind15 = 15,
        
        Kind16 = 16,
        
        Kind17 = 17,
        
        Kind18 = 18,
        
        Kind19 = 19,
        
        Kind20 = 20,
        
        Kind21 = 21,
        
        Kind22 = 22,
        
        Kind23 = 23,
        
        Kind24 = 24,
        
        Kind25 = 25,
        
        Kind26 = 26,
        
        Kind27 = 27,
        
        Kind28 = 28,
        
        Kind29 = 29,
        
        Kind30 = 30,
        
        Kind31 = 31,
        
        Kind32 = 32,
        
        Kind33 = 33,
        
        Kind34 = 34,
        
        Kind35 = 35,
        
        Kind36 = 36,
        
        Kind37 = 37,
        
        Kind38 = 38,
        
        Kind39 = 39,
        
        Kind40 = 40,
        
        Kind41 = 41,
        
        Kind42 = 42,
        
        Kind43 = 43,

        Kind44 = 44,
        
        Kind45 = 45,
        
        Kind46 = 46,
        
        Kind47 = 47,
        
        Kind48 = 48,
        
        Kind49 = 49,
        
        Kind50 = 50,
        
        Kind51 = 51,
        
        Kind52 = 52,
        
        Kind53 = 53,
        
        Kind54 = 54,
        
        Kind55 = 55,
        
        Kind56 = 56,
        
        Kind57 = 57,
        
        Kind58 = 58,
        
        Kind59 = 59,
        
        Kind60 = 60,
        
        Kind61 = 61,
        
        Kind62 = 62,
        
        Kind63 = 63,
        
        Kind64 = 64,
        
        Kind65 = 65,
        
        Kind66 = 66,
        
        Kind67 = 67,
        
        Kind68 = 68,
        
        Kind69 = 69,
        
        Kind70 = 70,
        
        Kind71 = 71,
        
        Kind72 = 72,
        
        Kind73 = 73,
        
        Kind74 = 74,
        
        Kind75 = 75,
        
        Kind76 = 76,
        
        Kind77 = 77,
        
        Kind78 = 78,
        
        Kind79 = 79,
        
        Kind80 = 80,
        
        Kind81 = 81,
        
        Kind82 = 82,
        
        Kind83 = 83,
        
        Kind84 = 84,
        
        Kind85 = 85,
        
        Kind86 = 86,
        
        Kind87 = 87,
        
        Kind88 = 88,
        
        Kind89 = 89,
        
        Kind90 = 90,
        
        Kind91 = 91,
        
        Kind92 = 92,
        
        Kind93 = 93,
        
        Kind94 = 94,
        
        Kind95 = 95,
        
        Kind96 = 96,
        
        Kind97 = 97,
        
        Kind98 = 98,
        
        Kind99 = 99,
        
        Kind100 = 100,
        
        Kind101 = 101,
        
        Kind102 = 102,
        
        Kind103 = 103,
        
        Kind104 = 104,
        
        Kind105 = 105,
        
        Kind106 = 106,
        
        Kind107 = 107,
        
        Kind108 = 108,
        
        Kind109 = 109,
        
        /// <summary>
        /// Kind110 ends the range; since every value is written out explicitly, adding or
        /// reordering members does not renumber existing ones.
        /// </summary>
        Kind110 = 110,
    }
}
