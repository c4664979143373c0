/*
 * Writes a default device settings file to a given path by building an XML document whose root
 * holds one child per setting, each storing its default as text in a single "Value" attribute.
 * Create sets up the document and drives the process, and CreateElement adds each entry to the
 * root. Any failure is caught and logged as an error, and Create reports it by returning false
 * instead of throwing.
 */
using System;
using System.Xml;
namespace GalbeRio.Common
{
    public  class DeviceConfig
    {
        public static bool Create(string Path)
        {
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                XmlNode rootNode = xmlDoc.CreateElement("root");
                // The root must be appended before any CreateElement call, because CreateElement
                // reaches the root through DocumentElement, which would be null otherwise.
                xmlDoc.AppendChild(rootNode);
                CreateElement(xmlDoc, rootNode, "DeadZone", "800");
                CreateElement(xmlDoc, rootNode, "DecSpeed", "800");
                CreateElement(xmlDoc, rootNode, "yaw", "0");
                CreateElement(xmlDoc, rootNode, "setback", "55");
                CreateElement(xmlDoc, rootNode, "setfront", "65");
                CreateElement(xmlDoc, rootNode, "single", "300");
                CreateElement(xmlDoc, rootNode, "KalmanQ", "0.001");
                CreateElement(xmlDoc, rootNode, "KalmanR", "1.05");
                CreateElement(xmlDoc, rootNode, "LeftKalmanP", "10");
                CreateElement(xmlDoc, rootNode, "LeftKalmanQ", "0.03");
                CreateElement(xmlDoc, rootNode, "LeftKalmanR", "0.55");
                CreateElement(xmlDoc, rootNode, "RightKalmanP", "10");
                CreateElement(xmlDoc, rootNode, "RightKalmanQ", "0.03");
                CreateElement(xmlDoc, rootNode, "RightKalmanR", "0.55");
                CreateElement(xmlDoc, rootNode, "Speed_Walk", "2.5");
                CreateElement(xmlDoc, rootNode, "BackMode_Walk", "1");
                CreateElement(xmlDoc, rootNode, "Speed", "10");
                CreateElement(xmlDoc, rootNode, "Back", "1");
                CreateElement(xmlDoc, rootNode, "Lateral", "0");
                CreateElement(xmlDoc, rootNode, "CCS", "0");
                CreateElement(xmlDoc, rootNode, "STEP", "0");
                // XmlDocument.Save creates the file or overwrites an existing one at Path.
                xmlDoc.Save(Path);
                return true;
            }
            catch (Exception ex)
            {
                // The full exception text goes to the error log, and the caller only sees false.
                ComUtility.mini_Log.WriteLog(GalbeRio.Common.LogFile.Error, "Config Create Error\r\n " + ex.ToString());
                return false;
            }
        }
        public static void CreateElement(XmlDocument xmlDoc, XmlNode parentNode, string name, string value)
        {
            XmlElement subElement = xmlDoc.CreateElement(name);
            // The element is attached to the document element instead of parentNode, and it is
            // prepended, so the saved file lists settings in reverse call order: STEP first and
            // DeadZone last.
            XmlNode newNode = xmlDoc.DocumentElement.PrependChild(subElement);
            XmlAttribute xmlAttribute = xmlDoc.CreateAttribute("Value");
            xmlAttribute.Value = value;
            newNode.Attributes.Append(xmlAttribute);
        }
    }
}
