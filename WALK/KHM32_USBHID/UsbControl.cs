/*
 * Finds a present HID device whose interface path carries given vid_ and pid_ values, opens it for
 * reading and raises MessageReceived with each input report on a separate thread. OpenKHM32 runs
 * UsbConnect, which enumerates HID interfaces, keeps the first matching path in HIDUSBAddress and
 * sets InDriveName. StartCommunication then starts BeginRead, which opens the path through
 * CT_CreateFile into HidHandle and loops in ReadUsbData while Status is true. When the handle is
 * missing, a read returns nothing or a step throws, the loop reconnects with the stored VID and
 * PID. CloseKHM32 aborts that thread, then Dispose releases hDevInfo and HidHandle and resets both
 * to their empty values.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;
using System.Threading;
using System.Runtime.InteropServices;

namespace KHM32_USBHID
{
    public class UsbControl
    {
        #region "API function"

        /// <summary>
        /// Access and share flags for CreateFile: CT_CreateFile opens the device for reading only
        /// and lets others keep reading it too.
        /// </summary>
        private const uint GENERIC_READ = 0x80000000;
        private const uint GENERIC_WRITE = 0x40000000;
        private const uint FILE_SHARE_READ = 0x00000001;
        private const uint FILE_SHARE_WRITE = 0x00000002;
        /// <summary>
        /// With OPEN_EXISTING, CreateFile returns -1 instead of creating anything when the path is
        /// no longer there, which is the value CT_CreateFile tests.
        /// </summary>
        private const int OPEN_EXISTING = 3;

        [DllImport("hid.dll")]
        internal static extern void HidD_GetHidGuid(ref System.Guid HidGuid);

        [DllImport("hid.dll", SetLastError = true)]
        internal static extern int HidP_GetCaps(int pPHIDP_PREPARSED_DATA, ref HIDP_CAPS myPHIDP_CAPS);

        [DllImport("hid.dll", SetLastError = true)]
        internal static extern int HidD_GetPreparsedData(int hObject, ref int pPHIDP_PREPARSED_DATA);

        [DllImport("setupapi.dll", SetLastError = true)]
        internal static extern IntPtr SetupDiGetClassDevs(ref System.Guid ClassGuid, uint Enumerator, IntPtr HwndParent, DIGCF Flags);

        [DllImport("setupapi.dll", SetLastError = true)]
        internal static extern IntPtr SetupDiDestroyDeviceInfoList([In] IntPtr DeviceInfoSet);

        [DllImport("setupapi.dll", SetLastError = true, CharSet = CharSet.Auto)]
        internal static extern bool SetupDiEnumDeviceInterfaces(IntPtr hDevInfo, IntPtr devInfo, ref System.Guid interfaceClassGuid, uint memberIndex, ref SP_DEVICE_INTERFACE_DATA deviceInterfaceData);

        /// <summary>
        /// UsbConnect calls this twice, first with a null buffer and size 0 to learn the required
        /// size, then with a buffer of that size.
        /// </summary>
        [DllImport("setupapi.dll", SetLastError = true, CharSet = CharSet.Auto)]
        internal static extern bool SetupDiGetDeviceInterfaceDetail(IntPtr deviceInfoSet, ref SP_DEVICE_INTERFACE_DATA deviceInterfaceData, IntPtr deviceInterfaceDetailData, int deviceInterfaceDetailDataSize, ref int requiredSize, SP_DEVINFO_DATA deviceInfoData);

        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern int CreateFile(string lpFileName, uint dwDesiredAccess, uint dwShareMode, uint lpSecurityAttributes, uint dwCreationDisposition, uint dwFlagsAndAttributes, uint hTemplateFile);

        [DllImport("hid.dll")]
        public static extern bool HidD_GetAttributes(IntPtr handleid, ref HIDD_ATTRIBUTES hidd);

        [DllImport("Kernel32.dll", SetLastError = true)]
        internal static extern bool ReadFile(IntPtr hFile, [Out] byte[] lpBuffer, uint nNumberOfBytesToRead, ref uint lpNumberOfBytesRead, IntPtr lpOverlapped);

        [DllImport("hid.dll")]
        internal static extern bool HidD_FreePreparsedData(ref IntPtr PreparsedData);

        [DllImport("kernel32.dll")]
        internal static extern int CloseHandle(int hObject);

        #endregion

        #region "Structure"

        /// <summary>
        /// typedef struct{        
        ///     USHORT        Usage;                      
        ///     USHORT        UsagePage;                  
        ///     USHORT        InputReportByteLength;      
        ///     USHORT        OutputReportByteLength;     
        ///     USHORT        FeatureReportByteLength;    
        ///     USHORT        Reserved[17];               
        ///     USHORT        NumberLinkCollectionNodes;  
        ///     USHORT        NumberInputButtonCaps;      
        ///     USHORT        NumberInputValueCaps;
        ///     USHORT        NumberInputDataIndices;
        ///     USHORT        NumberOutputButtonCaps;
        ///     USHORT        NumberOutputValueCaps;
        ///     USHORT        NumberOutputDataIndices;
        ///     USHORT        NumberFeatureButtonCaps;
        ///     USHORT        NumberFeatureValueCaps;
        ///     USHORT        NumberFeatureDataIndices;
        /// } 
        /// </summary>
        internal struct HIDP_CAPS
        {
            public ushort Usage;
            public ushort UsagePage;
            public ushort InputReportByteLength;
            public ushort OutputReportByteLength;
            public ushort FeatureReportByteLength;
            /// <summary>
            /// ByValArray with SizeConst 17 lays the array out inline, so the counts after it keep
            /// their native offsets.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 17)]
            public UInt16[] Reserved;
            public ushort NumberLinkCollectionNodes;
            public ushort NumberInputButtonCaps;
            public ushort NumberInputValueCaps;
            public ushort NumberInputDataIndices;
            public ushort NumberOutputButtonCaps;
            public ushort NumberOutputValueCaps;
            public ushort NumberOutputDataIndices;
            public ushort NumberFeatureButtonCaps;
            public ushort NumberFeatureValueCaps;
            public ushort NumberFeatureDataIndices;

        }

        [StructLayout(LayoutKind.Sequential)]
        internal class SP_DEVINFO_DATA
        {
            /// <summary>
            /// SetupAPI reads cbSize to check the structure version, so it is filled from the
            /// marshaled size of this class.
            /// </summary>
            public int cbSize = Marshal.SizeOf(typeof(SP_DEVINFO_DATA));
            public Guid classGuid = System.Guid.Empty;
            public int devInst = 0;
            public int reserved = 0;
        }



        internal struct SP_DEVICE_INTERFACE_DATA
        {
            /// <summary>
            /// Must hold the marshaled structure size before enumeration; UsbConnect sets it once
            /// and reuses the struct for each index.
            /// </summary>
            public Int32 cbSize;
            public Guid interfaceClassGuid;
            public Int32 flags;
            public Int32 reserved;
        }

        /// <summary>
        /// Pack = 2 makes Marshal.SizeOf return 6 (4-byte cbSize plus one 2-byte character), the
        /// value written into cbSize; the path text starts at byte 4.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 2)]
        internal struct SP_DEVICE_INTERFACE_DETAIL_DATA
        {

            internal Int32 cbSize;
            internal short devicePath;

        }

        public struct HIDD_ATTRIBUTES
        {

            private Int32 Size;
            private Int32 VendorID;
            private Int32 ProductID;
            private Int32 VersionNumber;

        }
        public struct LASTINPUTINFO
        {
            [MarshalAs(UnmanagedType.U4)]
            public Int32 cbSize;
            [MarshalAs(UnmanagedType.U4)]
            public UInt32 dwTime;
        }
        #endregion

        #region "Device"


        public class DataRevEventArgs : EventArgs
        {

            /// <summary>
            /// One input report, each byte widened to an int; its length is the device's input
            /// report length.
            /// </summary>
            public int[] iDuty;

            public DataRevEventArgs(int[] iDuty)
            {
                this.iDuty = iDuty;
            }

        }
        public delegate void DataRevEventHandler(object sender, DataRevEventArgs MRevEventArgs);
        /// <summary>
        /// Raised on the reading thread, so handlers run there and not on the thread that called
        /// StartCommunication.
        /// </summary>
        public event DataRevEventHandler MessageReceived;




        /// <summary>
        /// Device information list from SetupDiGetClassDevs, kept so a reconnect or Dispose can
        /// destroy it; IntPtr.Zero means none is held.
        /// </summary>
        private IntPtr hDevInfo;
        /// <summary>
        /// Define SetupDiGetClassDevs function flags
        /// </summary>
        internal enum DIGCF : int
        { DIGCF_DEFAULT = 0x00000001, DIGCF_PRESENT = 0x00000002, DIGCF_ALLCLASSES = 0x00000004, DIGCF_PROFILE = 0x00000008, DIGCF_DEVICEINTERFACE = 0x00000010 }

        private void EventTrigger(int[] data)
        {
            if (MessageReceived != null)
            {

                DataRevEventArgs MEvent = new DataRevEventArgs(data);
                MessageReceived(this, MEvent);

            }
        }


        /// <summary>
        /// -1 means no device is open, matching what CreateFile returns on failure; ReadUsbData
        /// tests it to decide whether to reconnect.
        /// </summary>
        internal int HidHandle = -1;

        /// <summary>
        /// Store the USB device paths found after the USB connection
        /// </summary>
        private ArrayList HIDUSBAddress = ArrayList.Synchronized(new ArrayList());


        /// <summary>
        /// Set only when UsbConnect finds a match and never cleared, so StartCommunication refuses
        /// to start only until the first successful connect.
        /// </summary>
        private string InDriveName = "";
        /// <summary>
        /// the VID/PID of device
        /// </summary>
        string giVID = "";
        string giPID = "";
        /// <summary>
        /// Used as regular expression patterns; the four characters after each prefix in a device
        /// path are read as its VID or PID.
        /// </summary>
        string giVIDCfg = "vid_";
        string giPIDCfg = "pid_";
        public UsbControl()
        {
        }

        /// <summary>
        /// Connect to the USB device
        /// </summary>
        /// <param name="VID">Vendor ID</param>
        /// <param name="PID">Product ID</param>
        public int OpenKHM32(string VID, string PID)
        {
            // The values are kept for later reconnects and must equal the four characters after
            // vid_ and pid_ in the path, in the same letter case.
            giVID = VID;
            giPID = PID;
            if (!UsbConnect(giVID, giPID))
            {
                return (-1);
            }
            return 0;
        }

        /// <summary>
        /// Close communication port
        /// </summary>
        public int CloseKHM32()
        {
            // The reading thread is stopped before the handle is closed; if any step throws,
            // including when no thread was ever started, the method returns -1 and EndUsbRead is
            // skipped.
            try
            {
                thread.Abort();
                EndUsbRead();
                return 0;
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// Start reading from the USB device
        /// </summary>
        public int StartCommunication()
        {
            // Empty until UsbConnect has matched a device, so reading cannot start before a
            // successful OpenKHM32.
            if (InDriveName == "")
            { return -1; }

            thread = new Thread(BeginRead);
            thread.Start();


            return 0;
        }

        Thread thread;

        private void BeginRead()
        {
            // Listeners first get one report of 32 zeros before any device data arrives.
            int[] byte_Rec = new int[32];
            EventTrigger(byte_Rec);
            // BeginUsbRead returns when opening fails or ReadUsbData ends, and is then called
            // again at once.
            while (true) { BeginUsbRead(); }
        }


        /// <summary>
        /// Check VID / PID matched with the specific product.
        /// </summary>
        private bool CheckDeviceName(string Name, string VID, string PID)
        {


            // Example: for a path containing vid_1234&pid_abcd, the match for vid_ ends right
            // before 1234, so iVID becomes 1234 and iPID becomes abcd.
            string iVID = "", iPID = "";
            int Index = 0;

            Regex regexObjectVID = new Regex(giVIDCfg, RegexOptions.IgnoreCase);
            Regex regexObjectPID = new Regex(giPIDCfg, RegexOptions.IgnoreCase);
            MatchCollection matchResultsVID = regexObjectVID.Matches(Name);
            MatchCollection matchResultsPID = regexObjectPID.Matches(Name);

            if (matchResultsVID.Count > 0)
            {
                char[] chrVID = Name.ToCharArray();
                foreach (Match match in matchResultsVID)
                {
                    // Four characters after each match are appended, so a path holding the prefix
                    // twice yields eight characters and cannot match; fewer than four remaining
                    // characters throw IndexOutOfRangeException.
                    Index = match.Groups[0].Index + match.Length;
                    for (int i = Index; i < Index + 4; i++)
                    {
                        iVID = iVID + chrVID[i];
                    }
                }
            }
            if (matchResultsPID.Count > 0)
            {
                char[] chrPID = Name.ToCharArray();
                foreach (Match match in matchResultsPID)
                {
                    Index = match.Groups[0].Index + match.Length;
                    for (int i = Index; i < Index + 4; i++)
                    {
                        iPID = iPID + chrPID[i];
                    }
                }
            }

            // Plain string equality, so the comparison is case-sensitive even though the prefix
            // search is not.
            if (iVID == VID && iPID == PID)
                return true;
            else
                return false;
        }


        /// <summary>
        /// read the USB data
        /// </summary>
        private bool BeginUsbRead()
        {
            if (HIDUSBAddress.Count > 0)
            {
                // Opens every stored path; a return other than 1 means none opened, and the
                // caller's loop will try again.
                if (CT_CreateFile(HIDUSBAddress) != 1)
                { return false; }
                int reportLength = GetReportLength();
                // ReadUsbData loops only while Status is true, so it must be set before that call.
                Status = true;
                ReadUsbData(reportLength);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Get report length
        /// </summary>
        private int GetReportLength()
        {
            int PreparsedData = -1;
            // The preparsed data pointer is held in an int and handed straight to HidP_GetCaps.
            HidD_GetPreparsedData(HidHandle, ref PreparsedData);
            HIDP_CAPS Capabilities = new HIDP_CAPS();
            HidP_GetCaps(PreparsedData, ref Capabilities);
            // This length sizes every ReadFile buffer and the int array passed to listeners.
            return Capabilities.InputReportByteLength;
        }

        private bool Status;
        private void EndUsbRead()
        {
            // ReadUsbData checks Status once per pass, so its loop ends after the current read
            // completes.
            Status = false;
            Dispose();
        }
        private void Dispose()
        {
            //releasing the resource
            SetupDiDestroyDeviceInfoList(hDevInfo);
            // Reset so a later UsbConnect does not destroy the same list twice.
            hDevInfo = IntPtr.Zero;
            CloseHandle(HidHandle);
            // Back to the no-device value that ReadUsbData reacts to by reconnecting.
            HidHandle = -1;
        }
        private bool UsbConnect(string VID, string PID)
        {
            try
            {
                // Cleared so the list holds only the path found in this pass.
                HIDUSBAddress.Clear();
                System.Guid HidGuid = System.Guid.Empty;
                //read the Hid Guid.
                HidD_GetHidGuid(ref HidGuid);
                //connect the USB device; a reconnect first releases the list of the last pass
                if (hDevInfo != IntPtr.Zero) { SetupDiDestroyDeviceInfoList(hDevInfo); }
                // PRESENT with DEVICEINTERFACE limits the list to attached devices exposing the
                // HID interface class.
                hDevInfo = SetupDiGetClassDevs(ref HidGuid, 0, IntPtr.Zero, DIGCF.DIGCF_PRESENT | DIGCF.DIGCF_DEVICEINTERFACE);
                int iMemberIndex = 0;
                SP_DEVICE_INTERFACE_DATA spDiDat = new SP_DEVICE_INTERFACE_DATA();
                spDiDat.cbSize = Marshal.SizeOf(spDiDat);
                while (true)
                {
                    // Returns false once iMemberIndex passes the last interface, which ends the
                    // scan with no match.
                    if (!SetupDiEnumDeviceInterfaces(hDevInfo, IntPtr.Zero, ref HidGuid, (uint)iMemberIndex, ref spDiDat))
                        break;
                    int iBuffSize = 0;
                    SP_DEVINFO_DATA dev_info_data = new SP_DEVINFO_DATA();
                    // Size query only: with a null buffer this call reports the needed size in
                    // iBuffSize and its result is ignored.
                    SetupDiGetDeviceInterfaceDetail(hDevInfo, ref spDiDat, IntPtr.Zero, 0, ref iBuffSize, dev_info_data);
                    IntPtr pDetail = Marshal.AllocHGlobal(iBuffSize);
                    SP_DEVICE_INTERFACE_DETAIL_DATA tdn = new SP_DEVICE_INTERFACE_DETAIL_DATA();
                    tdn.cbSize = Marshal.SizeOf(typeof(SP_DEVICE_INTERFACE_DETAIL_DATA));
                    // The header with cbSize must be in the buffer before the second call, which
                    // fills in the path after it.
                    Marshal.StructureToPtr(tdn, pDetail, false);
                    // A failure here ends the whole pass with false, even if later interfaces
                    // would have matched.
                    if (!SetupDiGetDeviceInterfaceDetail(hDevInfo, ref spDiDat, pDetail, iBuffSize, ref iBuffSize, dev_info_data))
                    {
                        Marshal.FreeHGlobal(pDetail);
                        return false;
                    }
                    // Skips the 4-byte cbSize to read the device path string that follows it.
                    string strTmp = Marshal.PtrToStringAuto((IntPtr)((int)pDetail + 4));
                    Marshal.FreeHGlobal(pDetail);
                    // The first match stops the scan; otherwise the index moves on to the next
                    // interface.
                    if (CheckDeviceName(strTmp, giVID, giPID) == true)
                    {
                        InDriveName = strTmp;
                        HIDUSBAddress.Add(strTmp);
                        break;
                    }
                    else
                    {
                        iMemberIndex++;
                    }
                }
                if (HIDUSBAddress.Count > 0) { return true; } else { return false; }
            }
            catch
            {
                return false;
            }

        }

        private int ReadUsbData(int reportLength)
        {
            try
            {
                while (Status == true)
                {
                    try
                    {
                        // With no open device the loop waits one second, reconnects, reopens and
                        // refreshes the report length, then starts the pass again.
                        if (HidHandle == -1)
                        {
                            Thread.Sleep(1000);
                            if (UsbConnect(giVID, giPID))
                            {
                                CT_CreateFile(HIDUSBAddress);
                                if (HidHandle != -1)
                                {
                                    reportLength = GetReportLength();
                                }
                            }
                            continue;
                        }
                        uint ReadBytes = 0;
                        byte[] ReadBuffer = new byte[reportLength];
                        // No overlapped structure is passed and the handle was opened without
                        // overlapped flags, so this call blocks until a report arrives or the read
                        // fails.
                        ReadFile((IntPtr)HidHandle, ReadBuffer, (uint)reportLength, ref ReadBytes, IntPtr.Zero);

                        byte[] outBuffer = new byte[ReadBytes];
                        Array.Copy(ReadBuffer, outBuffer, ReadBytes);
                        // A read that returns no bytes is treated as a lost device and leads to
                        // the same one-second wait and reconnect.
                        if (outBuffer.Length == 0)
                        {
                            Thread.Sleep(1000);
                            if (UsbConnect(giVID, giPID))
                            {
                                CT_CreateFile(HIDUSBAddress);
                                if (HidHandle != -1)
                                {
                                    reportLength = GetReportLength();
                                }
                            }
                            continue;
                        }
                        // Example: with a report length of 9 and 9 bytes read, listeners get 9
                        // ints; if fewer bytes arrive, indexing past outBuffer throws and the
                        // catch below reconnects.
                        int[] USBBuffer = new int[reportLength];
                        for (int i = 0; i < reportLength; i++)
                        {
                            USBBuffer[i] = outBuffer[i];
                        }
                        EventTrigger(USBBuffer);
                    }
                    catch
                    {
                        // Any failure in a pass reconnects here without the one-second wait, and
                        // the loop continues while Status stays true.
                        if (UsbConnect(giVID, giPID))
                        {
                            CT_CreateFile(HIDUSBAddress);
                            if (HidHandle != -1)
                            {
                                reportLength = GetReportLength();
                            }
                        }
                    }
                }
                return 0;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Returns 1 if at least one path in the list opened and 0 otherwise; on 0, HidHandle keeps
        /// whatever value it had before.
        /// </summary>
        private int CT_CreateFile(ArrayList list)
        {
            bool result = false;
            foreach (String strCurAddress in list)
            {
                int preAddress = CreateFile(strCurAddress, GENERIC_READ, FILE_SHARE_READ, 0,
                                     OPEN_EXISTING, 0, 0);
                if (preAddress != -1)
                {
                    HIDD_ATTRIBUTES attributes = new HIDD_ATTRIBUTES();
                    HidD_GetAttributes((IntPtr)preAddress, ref attributes);
                    // The last path that opens becomes HidHandle, and a handle still open from an
                    // earlier pass is closed. UsbConnect stops at the first match, so the list
                    // holds at most one path.
                    if (HidHandle != -1) { CloseHandle(HidHandle); }
                    HidHandle = preAddress;
                    result = true;
                }
            }
            if (result) { return 1; } else { return 0; }

        }
        #endregion

    }

}
