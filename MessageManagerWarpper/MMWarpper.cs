/*
 * Exposes functions of a native message library as async methods that take an object array and
 * return a boxed result. Sends carry a numeric type with an optional int or string payload.
 * RecvMessage yields a handle, and the Get methods read that handle's type and data. Each wrapper
 * then calls its native function synchronously.
 */
using System;
using System.Threading.Tasks;
using System.Runtime.InteropServices;
namespace MessageManagerWarpper{
    public class MMWarpper
    {
        public async Task<object> SendSingleMessage(object[] input)
        {
            // Task.Delay(0) returns an already completed task, so the await does not yield and the
            // native call runs on the caller's thread.
            await Task.Delay(0);

            // input[0] must be a boxed int. A boxed long or double throws InvalidCastException
            // here. Every send method returns 0 as a fixed result.
            MessageManager.SendSingleMessage((int)input[0]);
            return 0;
        }
        public async Task<object> SendMessageWithInt(object[] input)
        {
            await Task.Delay(0);
            
            MessageManager.SendMessageWithInt((int)input[0], (int)input[1]);
            return 0;
        }
        public async Task<object> SendMessageWithString(object[] input)
        {
            await Task.Delay(0);
            
            // No CharSet is given on the import, so C# applies its default, Ansi, and the string
            // goes out as a null-terminated ANSI char pointer.
            MessageManager.SendMessageWithString((int)input[0], (string)input[1]);
            return 0;
        }

        public async Task<object> RecvMessage(object[] input)
        {
            await Task.Delay(0);
            // The handle is returned boxed as an IntPtr (the host sees its number as text), and that
            // value can be passed back as input[0] to the GetMessage methods.
            return MessageManager.RecvMessage();
        }
        public async Task<object> GetMessageType(object[] input)
        {
            await Task.Delay(0);
            // input[0] is the handle returned by RecvMessage, as a number or its text; anything that
            // does not convert to a number throws.
            return MessageManager.GetMessageType((IntPtr)Convert.ToInt64(input[0]));
        }
        public async Task<object> GetMessageDataAsInt(object[] input)
        {
            await Task.Delay(0);
            // The handle is converted as in GetMessageType, so the number or its decimal text both
            // become the same IntPtr.
            return MessageManager.GetMessageDataAsInt((IntPtr)Convert.ToInt64(input[0]));
        }

        public async Task<object> GetMessageDataAsString(object[] input)
        {
            await Task.Delay(0);
            // PtrToStringAnsi copies ANSI bytes up to the first zero byte into a managed string
            // and returns null for a null pointer. The native buffer is not freed here.
            return Marshal.PtrToStringAnsi(MessageManager.GetMessageDataAsString((IntPtr)Convert.ToInt64(input[0])));
        }

        public async Task<object> HelloFromPlatform(object[] input)
        {
            await Task.Delay(0);
            return MessageManager.HelloFromPlatform();
        }
    }
    /// <summary>
    /// Entry points in MessageManager.dll are resolved on first call, so a missing DLL or export
    /// throws at that call. The cdecl convention must match how the native functions clean the
    /// stack.
    /// </summary>
    public static class MessageManager{
        [DllImport("MessageManager.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SendSingleMessage(int type);
        [DllImport("MessageManager.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SendMessageWithInt(int type, int data);
        [DllImport("MessageManager.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SendMessageWithString(int type, string data);
        [DllImport("MessageManager.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr RecvMessage();
        [DllImport("MessageManager.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetMessageType(IntPtr messageHandle);
        [DllImport("MessageManager.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetMessageDataAsInt(IntPtr messageHandle);
        [DllImport("MessageManager.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr GetMessageDataAsString(IntPtr messageHandle);
        [DllImport("MessageManager.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int HelloFromPlatform();
    }
}
