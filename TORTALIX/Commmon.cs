/*
 * Declares static extern entry points into the native qtrf32.dll through P/Invoke, so callers
 * invoke them directly as Commmon methods with no managed logic in between. Each byte array is
 * marshaled as a C array, passing a pointer to the caller's buffer, so the caller allocates it and
 * sizes it before the call.
 */
using System.Runtime.InteropServices;

// ReSharper disable RedundantBoolCompare
// ReSharper disable ArrangeStaticMemberQualifier
// ReSharper disable ConvertPropertyToExpressionBody
#pragma warning disable 414
namespace TORTALIX
{
    class Commmon
    {
        [DllImport("qtrf32.dll")]
        public static extern short rf_get_status(int icdev, [MarshalAs(UnmanagedType.LPArray)] byte[] state);


        /// <summary>
        /// Returns int, the same type every other function here takes as its icdev argument.
        /// </summary>
        [DllImport("qtrf32.dll")]
        public static extern int rf_init(short port, int baud);

        [DllImport("qtrf32.dll")]
        public static extern short rf_exit(int icdev);

        [DllImport("qtrf32.dll")]
        public static extern short rf_beep(int icdev, int msec);

        [DllImport("qtrf32.dll")]
        public static extern short a_hex([MarshalAs(UnmanagedType.LPArray)] byte[] asc, [MarshalAs(UnmanagedType.LPArray)] byte[] hex, int len);

        [DllImport("qtrf32.dll")]
        public static extern short rf_load_key(int icdev, int mode, int secnr, [MarshalAs(UnmanagedType.LPArray)] byte[] keybuff);


        [DllImport("qtrf32.dll")]
        public static extern short hex_a([MarshalAs(UnmanagedType.LPArray)] byte[] hex, [MarshalAs(UnmanagedType.LPArray)] byte[] asc, int len);



    }
}
