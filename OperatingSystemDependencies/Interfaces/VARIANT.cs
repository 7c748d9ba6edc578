/*
 * Mirrors the 16-byte native VARIANT layout: a type tag in vt, three reserved words, and an 8-byte
 * payload at offset 8 that all the value fields overlay. SetObject writes the tag and the matching
 * payload field for a TypeCode. GetObject hands the struct to the marshaler and gets a managed
 * object back.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

using OperatingSystemDependencies.Interfaces;

namespace OperatingSystemDependencies.Interfaces
{
    [StructLayout(LayoutKind.Explicit, Size = 16)]
    [Obfuscation(ApplyToMembers = true, Exclude = true, Feature = "renaming", StripAfterObfuscation=true)]
    public struct VARIANT
    {
        /// <summary>
        /// Type tag that says which of the overlapping payload fields holds the value, so it must
        /// always be changed together with the payload.
        /// </summary>
        [FieldOffset(0)]
        public ushort vt;

        [FieldOffset(2)]
        public ushort wReserved1;

        [FieldOffset(4)]
        public ushort wReserved2;

        [FieldOffset(6)]
        public ushort wReserved3;

        /// <summary>
        /// Every payload field starts at offset 8, so writing one field overwrites the low bytes of
        /// the others.
        /// </summary>
        [FieldOffset(8)]
        public long llVal;

        [FieldOffset(8)]
        public int lVal;

        [FieldOffset(8)]
        public short iVal;

        [FieldOffset(8)]
        public sbyte bVal;

        [FieldOffset(8)]
        public ulong ullVal;

        [FieldOffset(8)]
        public uint ulVal;

        [FieldOffset(8)]
        public ushort uiVal;

        [FieldOffset(8)]
        public byte ubVal;

        [FieldOffset(8)]
        public bool boolVal;

        [FieldOffset(8)]
        public IntPtr bstrVal;

        [FieldOffset(8)]
        public float fltVal;

        [FieldOffset(8)]
        public double dblVal;

        [FieldOffset(8)]
        public IntPtr ptrVal;

        /// <summary>
        /// Copies the struct into a newly allocated 16-byte CoTaskMem buffer and lets
        /// Marshal.GetObjectForNativeVariant convert it. The finally block frees the buffer even if
        /// the conversion throws. Example: vt 3 with lVal 42 returns a boxed int 42.
        /// </summary>
        public object GetObject()
        {
            object result = null;
            IntPtr ptr = System.Runtime.InteropServices.Marshal.AllocCoTaskMem(16);

            try
            {
                // fDeleteOld is false because the new buffer holds no earlier structure that would
                // need releasing.
                System.Runtime.InteropServices.Marshal.StructureToPtr(this, ptr, false);
                result = System.Runtime.InteropServices.Marshal.GetObjectForNativeVariant(ptr);
            }
            finally
            {
                System.Runtime.InteropServices.Marshal.FreeCoTaskMem(ptr);
            }

            return result;
        }

        /// <summary>
        /// Each cast is an unboxing cast, so value must already be exactly the type the TypeCode
        /// names, or InvalidCastException is thrown. A TypeCode with no case, such as Decimal,
        /// DateTime or Object, leaves the struct unchanged.
        /// </summary>
        public void SetObject(TypeCode typeCode, object value)
        {
            switch (typeCode)
            {
                case TypeCode.Boolean:
                    this.vt = 11;
                    this.boolVal = (bool)value;
                    break;

                case TypeCode.SByte:
                    this.vt = 16;
                    this.bVal = (sbyte)value;
                    break;

                case TypeCode.Byte:
                    this.vt = 17;
                    this.ubVal = (byte)value;
                    break;

                case TypeCode.Int16:
                    this.vt = 2;
                    this.iVal = (short)value;
                    break;

                case TypeCode.UInt16:
                    this.vt = 18;
                    this.uiVal = (ushort)value;
                    break;

                case TypeCode.Int32:
                    this.vt = 3;
                    this.lVal = (int)value;
                    break;

                case TypeCode.UInt32:
                    this.vt = 19;
                    this.ulVal = (uint)value;
                    break;

                case TypeCode.Int64:
                    this.vt = 20;
                    this.llVal = (long)value;
                    break;

                case TypeCode.UInt64:
                    this.vt = 21;
                    this.ullVal = (ulong)value;
                    break;

                case TypeCode.Single:
                    this.vt = 4;
                    this.fltVal = (float)value;
                    break;

                case TypeCode.Double:
                    this.vt = 5;
                    this.dblVal = (double)value;
                    break;

                case TypeCode.String:
                    this.vt = 8;
                    // A string is copied into a new BSTR. Any other value is taken as a boxed
                    // IntPtr that already points at a BSTR.
                    this.bstrVal = value is string ? System.Runtime.InteropServices.Marshal.StringToBSTR((string)value) : (IntPtr)value;
                    break;
            }
        }
    }
}
