/*
 * Forwards tuning values to a PlayerBody: a dead zone and deceleration speed pair, plus three
 * Kalman P, Q, R triples (general, left and right). SetMapFile stores four strings that StartLayer
 * hands to PlayerBody.StartPlayer, so SetMapFile must run first. StartLayer then starts a thread
 * that reads the XML file at MainForm.devicesConfigPath about once a second. Each read parses
 * values into the new fields, compares each group with the old fields, forwards only the groups
 * that changed, and copies new into old. StopLayer stops the player, clears isRun and aborts the
 * thread.
 */
using System;
using System.IO;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using GalbeRio.Window;

namespace GalbeRio.Walker
{
    public class DataLayer
    {
        /// <summary>
        /// Receives every forwarded value; InitAll replaces it with a new instance.
        /// </summary>
        private PlayerBody playerBody;
        /// <summary>
        /// Polling thread running CheckXML; StartLayer creates a new one on each call.
        /// </summary>
        private Thread freshThread;

        /// <summary>
        /// Set only by SetMapFile and read only by StartLayer, so a change takes effect at the next
        /// start.
        /// </summary>
        private string fileName;
        private string Name;

        private string fileName_Development;
        private string Name_Development;

        /// <summary>
        /// Old fields hold the values from the previous read and new fields the values from the
        /// latest one; LoadXML compares them group by group to decide what to forward.
        /// </summary>
        public float oldDeadZone;
        public float oldDecSpeed;

        public float newDeadZone;
        public float newDecSpeed;

        public float oldKalmanP;
        public float oldKalmanQ;
        public float oldKalmanR;

        public float newKalmanP;
        public float newKalmanQ;
        public float newKalmanR;

        public float oldLKalmanP;
        public float oldLKalmanQ;
        public float oldLKalmanR;

        public float newLKalmanP;
        public float newLKalmanQ;
        public float newLKalmanR;

        public float oldRKalmanP;
        public float oldRKalmanQ;
        public float oldRKalmanR;

        public float newRKalmanP;
        public float newRKalmanQ;
        public float newRKalmanR;

        /// <summary>
        /// Loop condition of CheckXML. StartLayer sets it before the thread starts, and StopLayer
        /// clears it, after which the loop ends once its current sleep and read finish.
        /// </summary>
        private bool isRun;

        public DataLayer()
        {
            InitAll();
        }

        //
        // Initial the data
        // 初始化数据
        public void InitAll()
        {
            // Old and new are zeroed alike, so the first read forwards a group only if the file
            // gives it a non-zero value. A file with DeadZone 0.1 and DecSpeed 0 sends
            // SetConfig(0.1, 0), while all-zero Kalman tags send nothing.
            this.playerBody = new PlayerBody();
            this.isRun = false;

            this.oldDeadZone = 0.0f;
            this.oldDecSpeed = 0.0f;

            this.newDeadZone = 0.0f;
            this.newDecSpeed = 0.0f;

            this.oldKalmanP = 0.0f;
            this.oldKalmanQ = 0.0f;
            this.oldKalmanR = 0.0f;

            this.newKalmanP = 0.0f;
            this.newKalmanQ = 0.0f;
            this.newKalmanR = 0.0f;

            this.oldLKalmanP = 0.0f;
            this.oldLKalmanQ = 0.0f;
            this.oldLKalmanR = 0.0f;

            this.newLKalmanP = 0.0f;
            this.newLKalmanQ = 0.0f;
            this.newLKalmanR = 0.0f;

            this.oldRKalmanP = 0.0f;
            this.oldRKalmanQ = 0.0f;
            this.oldRKalmanR = 0.0f;

            this.newRKalmanP = 0.0f;
            this.newRKalmanQ = 0.0f;
            this.newRKalmanR = 0.0f;
        }

        //
        // Start the data
        // 开始数据
        public void StartLayer()
        {
            try
            {
                // Set before the thread starts so the first loop test passes. If StartPlayer
                // throws, the thread is not started but isRun stays true.
                isRun = true;
                this.playerBody.StartPlayer(fileName, Name, fileName_Development, Name_Development);
                this.freshThread = new Thread(new ThreadStart(CheckXML));
                this.freshThread.Start();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }
        }

        //
        // Stop the data
        // 停止数据
        public void StopLayer()
        {
            // If StartLayer never ran, freshThread is null and the resulting exception is caught
            // and printed below.
            this.playerBody.StopPlayer();
            isRun = false;
            try
            {
                this.freshThread.Abort();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }
        }

        //
        // Check the config xml change
        // 检查XML文件变更
        private void CheckXML()
        {
            while (isRun)
            {
                // The sleep comes first, so the first read happens about one second after
                // StartLayer.
                System.Threading.Thread.Sleep(1000);
                // This runs on the polling thread. MessageBox.Show blocks, so polling pauses until
                // a missing-file box is dismissed. A file that cannot be read or parsed now, such
                // as one half-written by an editor, is read again on the next pass.
                try
                {
                    // Catching here keeps the loop alive across read and parse errors; values
                    // parsed before the error stay in the new fields until a later full pass.
                    LoadXML(MainForm.devicesConfigPath);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.ToString());
                }
            }
        }

        //
        // Set the Config
        // 设置Config
        public void SetConfig(float tempDeadZone, float tempDecSpeed)
        {
            // Direct calls reach PlayerBody without touching the old and new fields, so LoadXML
            // overrides such a value only when the file's value itself changes.
            playerBody.SetConfig(tempDeadZone, tempDecSpeed);
        }

        public void SetKalmanVec(float P, float Q, float R)
        {
            playerBody.SetKalmanVec(P, Q, R);
        }

        public void SetRightKalmanVec(float P, float Q, float R)
        {
            playerBody.SetRightKalmanVec(P, Q, R);
        }

        public void SetLeftKalmanVec(float P, float Q, float R)
        {
            playerBody.SetLeftKalmanVec(P, Q, R);
        }

        //
        // Set the map file
        // 设置地图
        public void SetMapFile(string tempFileName, string tempName, string tempFileName_Development, string tempName_Development)
        {
            // Has no effect on a running player until StartLayer passes the strings on.
            this.fileName = tempFileName;
            this.Name = tempName;

            this.fileName_Development = tempFileName_Development;
            this.Name_Development = tempName_Development;
        }

        //
        // Load the config xml
        // 读取XML文件
        private void LoadXML(string filePath)
        {
            if (File.Exists(filePath))
            {
                XmlDocument xmlDocument = new XmlDocument();
                // With no resolver, external DTDs and entities referenced by the file are not
                // fetched.
                xmlDocument.XmlResolver = null;
                xmlDocument.Load(filePath);

                XmlElement xmlElement = xmlDocument.DocumentElement;
                // If a tag appears twice, the last one wins, and a missing tag keeps the previous
                // value. A missing Value attribute or a bad number makes float.Parse throw out of
                // this method to CheckXML.
                foreach (XmlElement item in xmlElement.GetElementsByTagName("DeadZone"))
                {
                    // GetElementsByTagName matches the exact, case-sensitive name at any depth, so
                    // the KalmanP loop does not pick up LeftKalmanP. InvariantCulture makes the
                    // dot the decimal separator under every system locale.
                    newDeadZone = float.Parse(item.GetAttribute("Value"), CultureInfo.InvariantCulture);
                }

                foreach (XmlElement item in xmlElement.GetElementsByTagName("DecSpeed"))
                {
                    newDecSpeed = float.Parse(item.GetAttribute("Value"), CultureInfo.InvariantCulture);
                }

                foreach (XmlElement item in xmlElement.GetElementsByTagName("KalmanP"))
                {
                    newKalmanP = float.Parse(item.GetAttribute("Value"), CultureInfo.InvariantCulture);
                }

                foreach (XmlElement item in xmlElement.GetElementsByTagName("KalmanQ"))
                {
                    newKalmanQ = float.Parse(item.GetAttribute("Value"), CultureInfo.InvariantCulture);
                }

                foreach (XmlElement item in xmlElement.GetElementsByTagName("KalmanR"))
                {
                    newKalmanR = float.Parse(item.GetAttribute("Value"), CultureInfo.InvariantCulture);
                }

                foreach (XmlElement item in xmlElement.GetElementsByTagName("LeftKalmanP"))
                {
                    newLKalmanP = float.Parse(item.GetAttribute("Value"), CultureInfo.InvariantCulture);
                }

                foreach (XmlElement item in xmlElement.GetElementsByTagName("LeftKalmanQ"))
                {
                    newLKalmanQ = float.Parse(item.GetAttribute("Value"), CultureInfo.InvariantCulture);
                }

                foreach (XmlElement item in xmlElement.GetElementsByTagName("LeftKalmanR"))
                {
                    newLKalmanR = float.Parse(item.GetAttribute("Value"), CultureInfo.InvariantCulture);
                }

                foreach (XmlElement item in xmlElement.GetElementsByTagName("RightKalmanP"))
                {
                    newRKalmanP = float.Parse(item.GetAttribute("Value"), CultureInfo.InvariantCulture);
                }

                foreach (XmlElement item in xmlElement.GetElementsByTagName("RightKalmanQ"))
                {
                    newRKalmanQ = float.Parse(item.GetAttribute("Value"), CultureInfo.InvariantCulture);
                }

                foreach (XmlElement item in xmlElement.GetElementsByTagName("RightKalmanR"))
                {
                    newRKalmanR = float.Parse(item.GetAttribute("Value"), CultureInfo.InvariantCulture);
                }
            }
            else
            {
                // Nothing is parsed, so the new fields keep their previous values and the
                // comparisons below find no change.
                MessageBox.Show("配置文件缺失");
            }

            // float.Equals compares exact values and treats NaN as equal to NaN, so an unchanged
            // NaN is not resent. Each group is forwarded whole: if DeadZone goes from 0.1 to 0.2
            // while DecSpeed stays 1.5, the call is SetConfig(0.2, 1.5).
            if (!this.newDeadZone.Equals(this.oldDeadZone) || !this.newDecSpeed.Equals(this.oldDecSpeed))
            {
                SetConfig(this.newDeadZone, this.newDecSpeed);
            }
            // Old is updated whether or not anything changed, so each change is forwarded once.
            this.oldDeadZone = this.newDeadZone;
            this.oldDecSpeed = this.newDecSpeed;

            // The general, left and right triples are compared independently, so a change in
            // LeftKalmanQ alone calls only SetLeftKalmanVec.
            if (!this.newKalmanP.Equals(this.oldKalmanP) || !this.newKalmanQ.Equals(this.oldKalmanQ) || !this.newKalmanR.Equals(this.oldKalmanR))
            {
                SetKalmanVec(this.newKalmanP, this.newKalmanQ, this.newKalmanR);
            }

            this.oldKalmanP = this.newKalmanP;
            this.oldKalmanQ = this.newKalmanQ;
            this.oldKalmanR = this.newKalmanR;

            if (!this.newLKalmanP.Equals(this.oldLKalmanP) || !this.newLKalmanQ.Equals(this.oldLKalmanQ) || !this.newLKalmanR.Equals(this.oldLKalmanR))
            {
                SetLeftKalmanVec(this.newLKalmanP, this.newLKalmanQ, this.newLKalmanR);
            }

            this.oldLKalmanP = this.newLKalmanP;
            this.oldLKalmanQ = this.newLKalmanQ;
            this.oldLKalmanR = this.newLKalmanR;

            if (!this.newRKalmanP.Equals(this.oldRKalmanP) || !this.newRKalmanQ.Equals(this.oldRKalmanQ) || !this.newRKalmanR.Equals(this.oldRKalmanR))
            {
                SetRightKalmanVec(this.newRKalmanP, this.newRKalmanQ, this.newRKalmanR);
            }

            this.oldRKalmanP = this.newRKalmanP;
            this.oldRKalmanQ = this.newRKalmanQ;
            this.oldRKalmanR = this.newRKalmanR;
        }

        //
        // Print the Detial
        // 打印
        public string PrintDetail()
        {
            return playerBody.PrintDetail();
        }
    }
}
