// Replacement for the Splash.IO.PORTS USB PnP list, with only what this project calls: it really lists
// the machine's USB devices from Linux sysfs (/sys/bus/usb/devices: idVendor, idProduct, product).
// USB_DEVICES_ROOT names another root folder laid out the same way, so a run can point it at a folder
// it made.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Splash.IO.PORTS
{
    public struct PnPEntityInfo
    {
        public UInt16 VendorID;
        public UInt16 ProductID;
        public String Name;
    }

    public static class USB
    {
        public static PnPEntityInfo[] AllPnPEntities
        {
            get
            {
                string root = Environment.GetEnvironmentVariable("USB_DEVICES_ROOT");
                if (string.IsNullOrEmpty(root)) root = "/sys/bus/usb/devices";
                var list = new List<PnPEntityInfo>();
                if (!Directory.Exists(root)) return list.ToArray();
                foreach (string device in Directory.GetDirectories(root))
                {
                    string vendor = Path.Combine(device, "idVendor"), product = Path.Combine(device, "idProduct"), name = Path.Combine(device, "product");
                    if (!File.Exists(vendor) || !File.Exists(product)) continue;
                    list.Add(new PnPEntityInfo
                    {
                        VendorID = UInt16.Parse(File.ReadAllText(vendor).Trim(), NumberStyles.HexNumber),
                        ProductID = UInt16.Parse(File.ReadAllText(product).Trim(), NumberStyles.HexNumber),
                        Name = File.Exists(name) ? File.ReadAllText(name).Trim() : null,
                    });
                }
                return list.ToArray();
            }
        }
    }
}
