/*
 * Declares more P/Invoke entry points into qtrf32.dll as static extern methods of IC. Scalar
 * results come back through out parameters (tagtype, snr, size), copied to the caller when the
 * native call returns; block data for rf_read and rf_write travels in a caller-owned byte array
 * passed as a pointer.
 */
using System;
using System.Runtime.InteropServices;
// ReSharper disable RedundantBoolCompare
// ReSharper disable ArrangeStaticMemberQualifier
// ReSharper disable ConvertPropertyToExpressionBody
#pragma warning disable 414
namespace TORTALIX
{
    class IC
    {
        [DllImport("qtrf32.dll")]
        public static extern short rf_reset(int icdev, int msec);

        [DllImport("qtrf32.dll")]
        public static extern short rf_request(int icdev, int mode, out UInt16 tagtype);

        [DllImport("qtrf32.dll")]
        public static extern short rf_anticoll(int icdev, int bcnt, out UInt32 snr);

        /// <summary>
        /// Takes snr by value as the same UInt32 type that rf_anticoll writes to its out parameter.
        /// </summary>
        [DllImport("qtrf32.dll")]
        public static extern short rf_select(int icdev, UInt32 snr, out byte size);


        [DllImport("qtrf32.dll")]
        public static extern short rf_authentication(int icdev, int mode, int secnr);

        [DllImport("qtrf32.dll")]
        public static extern short rf_read(int icdev, int blocknr, [MarshalAs(UnmanagedType.LPArray)]byte[] databuff);

        [DllImport("qtrf32.dll")]
        public static extern short rf_write(int icdev, int blocknr, [MarshalAs(UnmanagedType.LPArray)]byte[] databuff);



    }
}
