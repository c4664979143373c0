/*
 * Couples a PlayerBody to an XML settings file so that edits to the file take effect while it
 * runs. SetMapFile stores two display configuration names, and StartLayer passes them to
 * PlayerBody.StartPlayer. StartLayer then starts a thread that reloads the file at
 * MainForm.devicesConfigPath once a second. Each reload parses a dead zone, a decay value and
 * three Kalman P/Q/R triples (center, left and right), and forwards to PlayerBody only the groups
 * whose values changed since the last pass. BodyEventArgs is a small event payload holding yaw,
 * direction and real yaw as 16-bit values.
 */
using System;
using System.IO;
using System.Globalization;
using System.Xml;
using System.Windows.Forms;
using System.Threading;
using GalbeRio.Window;


namespace GalbeRio.Walker
{
    //数据层
    public class DataLayer
    {
        /// <summary>
        /// Created in InitAll, so calling InitAll again replaces it with a fresh PlayerBody. Every
        /// Set, Print and getBattery call below forwards to this instance.
        /// </summary>
        private PlayerBody playerBody;
        
        /// <summary>
        /// Polling thread running CheckXML. It stays null until StartLayer reaches the line that
        /// creates it.
        /// </summary>
        private Thread freshThread;
        
        /// <summary>
        /// Filled only by SetMapFile, so SetMapFile must run before StartLayer or StartPlayer
        /// receives nulls.
        /// </summary>
        private string fileName;//显示器1配置名
        private string Name;
        
        private string fileName_Development;//显示器2配置名
        private string Name_Development;
        
        //XML配置信息对比
        public float oldDeadZone;
        /// <summary>
        /// The old fields hold the values last compared and pushed, and the new fields hold the
        /// values last parsed. Because all of them start at zero, a group whose file values are all
        /// zero is never pushed on the first load.
        /// </summary>
        public float oldDecSpeed;
        public float newDeadZone;
        public float newDecSpeed;
        //点Kalman (CenterKalman)
        public float oldKalmanP; 
        public float oldKalmanQ;
        public float oldKalmanR;
        public float newKalmanP;
        public float newKalmanQ;
        public float newKalmanR;
        //左滤波Kalman (LeftKalman)
        public float oldLKalmanP;
        public float oldLKalmanQ;
        public float oldLKalmanR;
        public float newLKalmanP;
        public float newLKalmanQ;
        public float newLKalmanR;
        //右滤波Kalman (RightKalman)
        public float oldRKalmanP;
        public float oldRKalmanQ;
        public float oldRKalmanR;
        public float newRKalmanP;
        public float newRKalmanQ;
        public float newRKalmanR;

        /// <summary>
        /// Loop condition for CheckXML. StartLayer sets it and StopLayer clears it.
        /// </summary>
        private bool isRun;

        public DataLayer()
        {
            InitAll();
        }

        //初始化相关参数
        public void InitAll()
        {
            // Zeroing every old/new pair here means the next load treats any nonzero file value as
            // a change and pushes it.
            playerBody = new PlayerBody();

            isRun = false;
            this.oldDeadZone = 0f;
            this.oldDecSpeed = 0f;
            this.newDeadZone = 0f;
            this.newDecSpeed = 0f;
            //Center Kalman
            this.oldKalmanP = 0f;
            this.oldKalmanQ = 0f;
            this.oldKalmanR = 0f;
            
            this.newKalmanP = 0f;
            this.newKalmanQ = 0f;
            this.newKalmanR = 0f;
            //Left Kalman
            this.oldLKalmanP = 0f;
            this.oldLKalmanQ = 0f;
            this.oldLKalmanR = 0f;
            
            this.newLKalmanP = 0f;
            this.newLKalmanQ = 0f;
            this.newLKalmanR = 0f;
            //Right Kalman
            this.oldRKalmanP = 0f;
            this.oldRKalmanQ = 0f;
            this.oldRKalmanR = 0f;
            
            this.newRKalmanP = 0f;
            this.newRKalmanQ = 0f;
            this.newRKalmanR = 0f;
        }

        //启动线程 ， 程序启动入口
        public void StartLayer()
        {
            try
            {
                // Set before the thread starts so the loop in CheckXML does not exit on its first
                // test.
                isRun = true;

                playerBody.StartPlayer(this.fileName, this.Name, this.fileName_Development, this.Name_Development);

                // If StartPlayer throws, the catch below skips this line, so isRun stays true but
                // no polling thread exists.
                freshThread = new Thread(new ThreadStart(this.CheckXML));
                freshThread.Start(); 
            }
            catch (Exception)
            {
            }
        }

        public void StopLayer()
        {
            // The player is stopped before the flag clears. The catch around Abort also absorbs
            // the NullReferenceException raised when StartLayer never created the thread.
            playerBody.StopPlayer();

            isRun = false;
            try
            {
                freshThread.Abort();
            }
            catch (Exception)
            {
            }
        }

        //一直检测xml文档是否更改
        private void CheckXML()
        {
            // The first reload happens only after the first one-second sleep, so PlayerBody keeps
            // its own settings for about one second after start.
            while (isRun)
            {
                Thread.Sleep(1000);  //每 1s 检查一次
                // A file that cannot be read or parsed now, such as one half-written by an
                // editor, is read again on the next pass.
                try
                {
                    LoadXML(MainForm.devicesConfigPath);
                }
                catch (Exception)
                {
                }
            }
        }

        //设置配置
        public void SetConfig(float tempDeadZone , float tempDecSpeed)
        {
            // SetConfig and the three Kalman setters below pass values straight to PlayerBody.
            // LoadXML calls them only when the matching group changed.
            playerBody.SetConfig(tempDeadZone, tempDecSpeed);
        }
        //设置CenterKalman
        public void SetKalmanVec(float P, float Q, float R)
        {
            playerBody.SetKalmanVec(P, Q, R);
        }
        //设置RightKalman
        public void SetRightKalmanVec(float P, float Q, float R)
        {
            playerBody.SetRightKalmanVec(P, Q, R);
        }
        //设置LeftKalman
        public void SetLeftKalmanVec(float P, float Q, float R)
        {
            playerBody.SetLeftKalmanVec(P, Q, R);
        }
        

        //设置配置文件
        public void SetMapFile(string tempFileName, string tempName, string tempFileName_Development, string tempName_Development)
        {
            //显示器1
            this.fileName = tempFileName;  
            this.Name = tempName;

            //显示器2
            this.fileName_Development = tempFileName_Development ;
            this.Name_Development = tempName_Development;
        }

        //初始加载xml参数
        private void LoadXML(string filePath)
        {
            // GetElementsByTagName searches all descendants of the root. If a tag appears several
            // times, the last one wins, and a missing tag leaves its field at the previous value.
            // InvariantCulture makes "0.5" parse as 0.5 under any system locale. A parse failure
            // throws partway through, before the comparisons below. The new fields read so far
            // keep their values and the old ones stay unchanged, so the next successful pass still
            // sees and pushes the change.
            if (File.Exists(filePath))
            {
                XmlDocument document = new XmlDocument();
                document.Load(filePath);
                XmlElement xeRoot = document.DocumentElement;
                //新体感死区
                foreach (XmlElement xe in xeRoot.GetElementsByTagName("DeadZone"))
                {
                    this.newDeadZone = float.Parse(xe.GetAttribute("Value"), CultureInfo.InvariantCulture);
                }
                //新体感衰减系数
                foreach (XmlElement xe in xeRoot.GetElementsByTagName("DecSpeed"))
                {
                    this.newDecSpeed = float.Parse(xe.GetAttribute("Value"), CultureInfo.InvariantCulture);
                }
                //新点滤波 (CenterPoint)
                foreach (XmlElement xe in xeRoot.GetElementsByTagName("KalmanP"))
                {
                    this.newKalmanP = float.Parse(xe.GetAttribute("Value"), CultureInfo.InvariantCulture);
                }
                foreach (XmlElement xe in xeRoot.GetElementsByTagName("KalmanQ"))
                {
                    this.newKalmanQ = float.Parse(xe.GetAttribute("Value"), CultureInfo.InvariantCulture);
                }
                foreach (XmlElement xe in xeRoot.GetElementsByTagName("KalmanR"))
                {
                    this.newKalmanR = float.Parse(xe.GetAttribute("Value"), CultureInfo.InvariantCulture);
                }
                //左点滤波 (LeftPoint)
                foreach (XmlElement xe in xeRoot.GetElementsByTagName("LeftKalmanP"))
                {
                    this.newLKalmanP = float.Parse(xe.GetAttribute("Value"), CultureInfo.InvariantCulture);
                }
                foreach (XmlElement xe in xeRoot.GetElementsByTagName("LeftKalmanQ"))
                {
                    this.newLKalmanQ = float.Parse(xe.GetAttribute("Value"), CultureInfo.InvariantCulture);
                }
                foreach (XmlElement xe in xeRoot.GetElementsByTagName("LeftKalmanR"))
                {
                    this.newLKalmanR = float.Parse(xe.GetAttribute("Value"), CultureInfo.InvariantCulture);
                }
                //右点滤波 (RightPoint)
                foreach (XmlElement xe in xeRoot.GetElementsByTagName("RightKalmanP"))
                {
                    this.newRKalmanP = float.Parse(xe.GetAttribute("Value"), CultureInfo.InvariantCulture);
                }
                foreach (XmlElement xe in xeRoot.GetElementsByTagName("RightKalmanQ"))
                {
                    this.newRKalmanQ = float.Parse(xe.GetAttribute("Value"), CultureInfo.InvariantCulture);
                }
                foreach (XmlElement xe in xeRoot.GetElementsByTagName("RightKalmanR"))
                {
                    this.newRKalmanR = float.Parse(xe.GetAttribute("Value"), CultureInfo.InvariantCulture);
                }
            }
            else
            {
                // Runs on the polling thread and blocks it until dismissed, so polling pauses
                // meanwhile. Afterwards the comparisons below find new equal to old and push
                // nothing.
                MessageBox.Show("配置文件缺失");
            }

            //判断是否需要刷新配置
            if (!this.newDeadZone.Equals(this.oldDeadZone) || !this.newDecSpeed.Equals(this.oldDecSpeed))
            {
                this.SetConfig(this.newDeadZone, this.newDecSpeed);
            }
            // Old values are copied whether or not a push happened, so each change is forwarded
            // once.
            this.oldDeadZone = this.newDeadZone;
            this.oldDecSpeed = this.newDecSpeed;

            //判断是否需要刷新滤波器a
            if (!this.newKalmanP.Equals(this.oldKalmanP) || !this.newKalmanQ.Equals(this.oldKalmanQ) || !this.newKalmanR.Equals(this.oldKalmanR))
            {
                // Each group is checked on its own. A change to only one value still sends its
                // whole triple, for example left Q alone sends left P, Q and R.
                this.SetKalmanVec(this.newKalmanP, this.newKalmanQ, this.newKalmanR);
            }
            this.oldKalmanP = this.newKalmanP;
            this.oldKalmanQ = this.newKalmanQ;
            this.oldKalmanR = this.newKalmanR;

            //判断是否需要刷新滤波器a
            if (!this.newLKalmanP.Equals(this.oldLKalmanP) || !this.newLKalmanQ.Equals(this.oldLKalmanQ) || !this.newLKalmanR.Equals(this.oldLKalmanR))
            {
                this.SetLeftKalmanVec(this.newLKalmanP, this.newLKalmanQ, this.newLKalmanR);
            }
            this.oldLKalmanP = this.newLKalmanP;
            this.oldLKalmanQ = this.newLKalmanQ;
            this.oldLKalmanR = this.newLKalmanR;

            //判断是否需要刷新滤波器a
            if (!this.newRKalmanP.Equals(this.oldRKalmanP) || !this.newRKalmanQ.Equals(this.oldRKalmanQ) || !this.newRKalmanR.Equals(this.oldRKalmanR))
            {
                this.SetRightKalmanVec(this.newRKalmanP, this.newRKalmanQ, this.newRKalmanR);
            }
            this.oldRKalmanP = this.newRKalmanP;
            this.oldRKalmanQ = this.newRKalmanQ;
            this.oldRKalmanR = this.newRKalmanR;

        }

        //打印有用信息
        public string PrintDetail()
        {
            // PrintDetail, PrintResult and both battery getters only pass through PlayerBody's
            // results.
            return this.playerBody.PrintDetail();
        }

        //打印结果信息
        public string PrintResult()
        {
            return this.playerBody.PrintResult();
        }

        //获取电量1
        public int getBattery1() {
            return this.playerBody.getBattery1();
        }

        //获取电量2
        public int getBattery2() {
            return this.playerBody.getBattery2();
        }
    }
    
    //设备对外暴露类
    public class BodyEventArgs : EventArgs
    {
        /// <summary>
        /// The fields are Int16, so values range from -32768 to 32767.
        /// </summary>
        public Int16 bodyYaw;
        public Int16 bodyDirection;
        public Int16 realYaw;

        /// <summary>
        /// All three fields start at zero until set or setRealYaw assigns them.
        /// </summary>
        public BodyEventArgs()
        {
            bodyYaw = 0;
            bodyDirection = 0;
            realYaw = 0;
        }
        
        //设置参数
        public void set(Int16 Yaw , Int16 Direction)
        {
            // Only yaw and direction change here; realYaw is left as it was and is set separately
            // through setRealYaw.
            this.bodyYaw = Yaw;
            this.bodyDirection = Direction;
        }

        public void setRealYaw(short realYaw)
        {
            this.realYaw = realYaw;
        }
    }

}
