// Replacement for the System.Management (WMI) types this project uses, which answer
// NotImplementedException under Mono. It answers the three WMI classes the code reads from Linux
// sources: Win32_Processor.ProcessorId (/proc/cpuinfo), Win32_BaseBoard.SerialNumber
// (/sys/class/dmi/id/board_serial) and Win32_DiskDrive.SerialNumber (/sys/block/*/device/serial).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace System.Management
{
    public class PropertyData
    {
        public object Value { get; internal set; }
    }

    public class PropertyDataCollection
    {
        readonly Dictionary<string, object> values;
        internal PropertyDataCollection(Dictionary<string, object> values) { this.values = values; }
        public PropertyData this[string propertyName]
        {
            get
            {
                object value;
                if (!values.TryGetValue(propertyName, out value)) throw new ManagementException("Not found");
                return new PropertyData { Value = value };
            }
        }
    }

    public class ManagementException : Exception
    {
        public ManagementException(string message) : base(message) { }
    }

    public class ManagementBaseObject
    {
        internal ManagementBaseObject(Dictionary<string, object> values) { Properties = new PropertyDataCollection(values); }
        public PropertyDataCollection Properties { get; }
        public object this[string propertyName] => Properties[propertyName].Value;
    }

    public class ManagementObject : ManagementBaseObject
    {
        internal ManagementObject(Dictionary<string, object> values) : base(values) { }
    }

    public class ManagementObjectCollection : IEnumerable, IDisposable
    {
        readonly List<ManagementObject> objects;
        internal ManagementObjectCollection(List<ManagementObject> objects) { this.objects = objects; }
        public IEnumerator GetEnumerator() => objects.GetEnumerator();
        /// <summary>
        /// Dispose does nothing here, whereas the library's collection releases the WMI objects it
        /// holds.
        /// </summary>
        public void Dispose() { }
    }

    public class ManagementClass : IDisposable
    {
        readonly string className;
        public ManagementClass(string path) { className = path; }
        public ManagementObjectCollection GetInstances() => new ManagementObjectCollection(Wmi.Instances(className));
        public void Dispose() { }
    }

    public class ManagementObjectSearcher : IDisposable
    {
        readonly string className;
        // Only "Select * from <class>" queries are made.
        public ManagementObjectSearcher(string queryString) { className = queryString.Split(' ').Last(); }
        /// <summary>
        /// WMI evaluates the whole WQL query, but this stub takes only the query's last word as the
        /// class name, so a WHERE clause would be misread.
        /// </summary>
        public ManagementObjectCollection Get() => new ManagementObjectCollection(Wmi.Instances(className));
        public void Dispose() { }
    }

    static class Wmi
    {
        static ManagementObject One(string property, object value) => new ManagementObject(new Dictionary<string, object> { { property, value } });

        static string Read(string path) => File.Exists(path) ? File.ReadAllText(path).Trim() : null;

        internal static List<ManagementObject> Instances(string className)
        {
            switch (className)
            {
                case "Win32_Processor":
                    // The x86 processor id is the cpuid signature and feature words; Linux shows the
                    // signature's parts, and on other processors the implementer/part fields.
                    var cpu = File.Exists("/proc/cpuinfo") ? File.ReadAllLines("/proc/cpuinfo") : new string[0];
                    var fields = cpu.TakeWhile(l => l.Trim().Length > 0 || cpu.Length == 0)
                        .Select(l => l.Split(new[] { ':' }, 2)).Where(p => p.Length == 2)
                        .GroupBy(p => p[0].Trim()).ToDictionary(g => g.Key, g => g.First()[1].Trim());
                    string[] keys = { "cpu family", "model", "stepping", "microcode", "CPU implementer", "CPU architecture", "CPU variant", "CPU part", "CPU revision" };
                    string id = string.Concat(keys.Where(fields.ContainsKey).Select(k => Convert.ToUInt32(fields[k], fields[k].StartsWith("0x") ? 16 : 10).ToString("X4")));
                    // The id is built from Linux cpuinfo fields and is null when none match. It
                    // therefore differs from the ProcessorId that WMI reports on Windows.
                    return new List<ManagementObject> { One("ProcessorId", id.Length > 0 ? id : null) };
                case "Win32_BaseBoard":
                    return new List<ManagementObject> { One("SerialNumber", Read("/sys/class/dmi/id/board_serial")) };
                case "Win32_DiskDrive":
                    return (Directory.Exists("/sys/block") ? Directory.GetDirectories("/sys/block") : new string[0])
                        .Where(d => Directory.Exists(Path.Combine(d, "device")))
                        .Select(d => One("SerialNumber", Read(Path.Combine(d, "device", "serial")))).ToList();
                default:
                    throw new ManagementException("Invalid class");
            }
        }
    }
}
