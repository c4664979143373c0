using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace GalbeRio.Window
{
    public class SystemInfo_Form : Form
    {
        private IContainer components;

        private Panel Button_Refresh;
        private Label label_Device_value;
        private Label label_Version_value;
        private Label label_Right_Controller_ModelNumber_value;
        private Label label_Right_Controller_Type_value;
        private Label label_Left_Controller_ModelNumber_value;
        private Label label_Left_Controller_Type_value;
        private Label label_HMD_ModelNumber_value;
        private Label label_HMD_Type_value;
        private Label label_Right_Controller;
        private Label label_Left_Controller;
        private Label label_HMD;
        private Label label_Device;
        private Label label_Version;



        // SystemInfo_Form 类的自定义代码
        private int Version_major = 1;
        private int Version_minor = 6;
        private int Version_revision = 1;
        private string Release_Time = "20191014";
        private string Device_Name = "RENRITRO Walk";

        public SystemInfo_Form()
        {
            InitializeComponent();

            //赋值
            label_Version_value.Text = Version_major + "." + Version_minor + "." + Version_revision + "_" + Release_Time;
            label_Device_value.Text = Device_Name;

            //刷新VR设备参数
            VR_Device_Info_Update();

        }





        //按钮鼠标进?、出?视觉特效
        private void Button_Refresh_MouseEnter(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Hand;
        }

        private void Button_Refresh_MouseLeave(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Default;
        }

        //刷新VR设备参数
        private void Button_Refresh_Click(object sender, EventArgs e)
        {
            VR_Device_Info_Update();
        }




        //刷新VR设备参数
        private void VR_Device_Info_Update()
        {
            label_HMD_Type_value.Text = Openvr_Driver.HMD_Prop_ControllerType_String_Runtime;
            label_HMD_ModelNumber_value.Text = Openvr_Driver.HMD_Prop_ModelNumber_String_Runtime;

            label_Left_Controller_Type_value.Text = Openvr_Driver.Left_Controller_Prop_ControllerType_String_Runtime;
            label_Left_Controller_ModelNumber_value.Text = Openvr_Driver.Left_Controller_Prop_ModelNumber_String_Runtime;

            label_Right_Controller_Type_value.Text = Openvr_Driver.Right_Controller_Prop_ControllerType_String_Runtime;
            label_Right_Controller_ModelNumber_value.Text = Openvr_Driver.Right_Controller_Prop_ModelNumber_String_Runtime;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要将其内容
        /// 与代码编辑器修改此方法。
        /// </summary>
        private void InitializeComponent()
        {
            this.Button_Refresh = new System.Windows.Forms.Panel();
            this.label_Device_value = new System.Windows.Forms.Label();
            this.label_Version_value = new System.Windows.Forms.Label();
            this.label_Right_Controller_ModelNumber_value = new System.Windows.Forms.Label();
            this.label_Right_Controller_Type_value = new System.Windows.Forms.Label();
            this.label_Left_Controller_ModelNumber_value = new System.Windows.Forms.Label();
            this.label_Left_Controller_Type_value = new System.Windows.Forms.Label();
            this.label_HMD_ModelNumber_value = new System.Windows.Forms.Label();
            this.label_HMD_Type_value = new System.Windows.Forms.Label();
            this.label_Right_Controller = new System.Windows.Forms.Label();
            this.label_Left_Controller = new System.Windows.Forms.Label();
            this.label_HMD = new System.Windows.Forms.Label();
            this.label_Device = new System.Windows.Forms.Label();
            this.label_Version = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // Button_Refresh
            // 
            this.Button_Refresh.BackColor = System.Drawing.Color.Transparent;
            this.Button_Refresh.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.Button_Refresh.Location = new System.Drawing.Point(253, 9);
            this.Button_Refresh.Name = "Button_Refresh";
            this.Button_Refresh.Size = new System.Drawing.Size(15, 15);
            this.Button_Refresh.TabIndex = 118;
            this.Button_Refresh.Click += new System.EventHandler(this.Button_Refresh_Click);
            this.Button_Refresh.MouseEnter += new System.EventHandler(this.Button_Refresh_MouseEnter);
            this.Button_Refresh.MouseLeave += new System.EventHandler(this.Button_Refresh_MouseLeave);
            // 
            // label_Device_value
            // 
            this.label_Device_value.AutoSize = true;
            this.label_Device_value.Font = new System.Drawing.Font("微软雅黑", 7F);
            this.label_Device_value.ForeColor = System.Drawing.Color.White;
            this.label_Device_value.Location = new System.Drawing.Point(16, 59);
            this.label_Device_value.Name = "label_Device_value";
            this.label_Device_value.Size = new System.Drawing.Size(0, 16);
            this.label_Device_value.TabIndex = 117;
            // 
            // label_Version_value
            // 
            this.label_Version_value.AutoSize = true;
            this.label_Version_value.Font = new System.Drawing.Font("微软雅黑", 7F);
            this.label_Version_value.ForeColor = System.Drawing.Color.White;
            this.label_Version_value.Location = new System.Drawing.Point(16, 26);
            this.label_Version_value.Name = "label_Version_value";
            this.label_Version_value.Size = new System.Drawing.Size(0, 16);
            this.label_Version_value.TabIndex = 116;
            // 
            // label_Right_Controller_ModelNumber_value
            // 
            this.label_Right_Controller_ModelNumber_value.AutoSize = true;
            this.label_Right_Controller_ModelNumber_value.Font = new System.Drawing.Font("微软雅黑", 7F);
            this.label_Right_Controller_ModelNumber_value.ForeColor = System.Drawing.Color.White;
            this.label_Right_Controller_ModelNumber_value.Location = new System.Drawing.Point(16, 206);
            this.label_Right_Controller_ModelNumber_value.Name = "label_Right_Controller_ModelNumber_value";
            this.label_Right_Controller_ModelNumber_value.Size = new System.Drawing.Size(0, 16);
            this.label_Right_Controller_ModelNumber_value.TabIndex = 115;
            // 
            // label_Right_Controller_Type_value
            // 
            this.label_Right_Controller_Type_value.AutoSize = true;
            this.label_Right_Controller_Type_value.Font = new System.Drawing.Font("微软雅黑", 7F);
            this.label_Right_Controller_Type_value.ForeColor = System.Drawing.Color.White;
            this.label_Right_Controller_Type_value.Location = new System.Drawing.Point(16, 190);
            this.label_Right_Controller_Type_value.Name = "label_Right_Controller_Type_value";
            this.label_Right_Controller_Type_value.Size = new System.Drawing.Size(0, 16);
            this.label_Right_Controller_Type_value.TabIndex = 114;
            // 
            // label_Left_Controller_ModelNumber_value
            // 
            this.label_Left_Controller_ModelNumber_value.AutoSize = true;
            this.label_Left_Controller_ModelNumber_value.Font = new System.Drawing.Font("微软雅黑", 7F);
            this.label_Left_Controller_ModelNumber_value.ForeColor = System.Drawing.Color.White;
            this.label_Left_Controller_ModelNumber_value.Location = new System.Drawing.Point(16, 157);
            this.label_Left_Controller_ModelNumber_value.Name = "label_Left_Controller_ModelNumber_value";
            this.label_Left_Controller_ModelNumber_value.Size = new System.Drawing.Size(0, 16);
            this.label_Left_Controller_ModelNumber_value.TabIndex = 113;
            // 
            // label_Left_Controller_Type_value
            // 
            this.label_Left_Controller_Type_value.AutoSize = true;
            this.label_Left_Controller_Type_value.Font = new System.Drawing.Font("微软雅黑", 7F);
            this.label_Left_Controller_Type_value.ForeColor = System.Drawing.Color.White;
            this.label_Left_Controller_Type_value.Location = new System.Drawing.Point(16, 141);
            this.label_Left_Controller_Type_value.Name = "label_Left_Controller_Type_value";
            this.label_Left_Controller_Type_value.Size = new System.Drawing.Size(0, 16);
            this.label_Left_Controller_Type_value.TabIndex = 112;
            // 
            // label_HMD_ModelNumber_value
            // 
            this.label_HMD_ModelNumber_value.AutoSize = true;
            this.label_HMD_ModelNumber_value.Font = new System.Drawing.Font("微软雅黑", 7F);
            this.label_HMD_ModelNumber_value.ForeColor = System.Drawing.Color.White;
            this.label_HMD_ModelNumber_value.Location = new System.Drawing.Point(16, 108);
            this.label_HMD_ModelNumber_value.Name = "label_HMD_ModelNumber_value";
            this.label_HMD_ModelNumber_value.Size = new System.Drawing.Size(0, 16);
            this.label_HMD_ModelNumber_value.TabIndex = 111;
            // 
            // label_HMD_Type_value
            // 
            this.label_HMD_Type_value.AutoSize = true;
            this.label_HMD_Type_value.Font = new System.Drawing.Font("微软雅黑", 7F);
            this.label_HMD_Type_value.ForeColor = System.Drawing.Color.White;
            this.label_HMD_Type_value.Location = new System.Drawing.Point(16, 92);
            this.label_HMD_Type_value.Name = "label_HMD_Type_value";
            this.label_HMD_Type_value.Size = new System.Drawing.Size(0, 16);
            this.label_HMD_Type_value.TabIndex = 110;
            // 
            // label_Right_Controller
            // 
            this.label_Right_Controller.AutoSize = true;
            this.label_Right_Controller.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label_Right_Controller.ForeColor = System.Drawing.Color.White;
            this.label_Right_Controller.Location = new System.Drawing.Point(16, 173);
            this.label_Right_Controller.Name = "label_Right_Controller";
            this.label_Right_Controller.Size = new System.Drawing.Size(110, 17);
            this.label_Right_Controller.TabIndex = 109;
            this.label_Right_Controller.Text = "Right Controller:";
            // 
            // label_Left_Controller
            // 
            this.label_Left_Controller.AutoSize = true;
            this.label_Left_Controller.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label_Left_Controller.ForeColor = System.Drawing.Color.White;
            this.label_Left_Controller.Location = new System.Drawing.Point(16, 124);
            this.label_Left_Controller.Name = "label_Left_Controller";
            this.label_Left_Controller.Size = new System.Drawing.Size(101, 17);
            this.label_Left_Controller.TabIndex = 108;
            this.label_Left_Controller.Text = "Left Controller:";
            // 
            // label_HMD
            // 
            this.label_HMD.AutoSize = true;
            this.label_HMD.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label_HMD.ForeColor = System.Drawing.Color.White;
            this.label_HMD.Location = new System.Drawing.Point(16, 75);
            this.label_HMD.Name = "label_HMD";
            this.label_HMD.Size = new System.Drawing.Size(43, 17);
            this.label_HMD.TabIndex = 107;
            this.label_HMD.Text = "HMD:";
            // 
            // label_Device
            // 
            this.label_Device.AutoSize = true;
            this.label_Device.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label_Device.ForeColor = System.Drawing.Color.White;
            this.label_Device.Location = new System.Drawing.Point(16, 42);
            this.label_Device.Name = "label_Device";
            this.label_Device.Size = new System.Drawing.Size(52, 17);
            this.label_Device.TabIndex = 106;
            this.label_Device.Text = "Device:";
            // 
            // label_Version
            // 
            this.label_Version.AutoSize = true;
            this.label_Version.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label_Version.ForeColor = System.Drawing.Color.White;
            this.label_Version.Location = new System.Drawing.Point(16, 9);
            this.label_Version.Name = "label_Version";
            this.label_Version.Size = new System.Drawing.Size(58, 17);
            this.label_Version.TabIndex = 105;
            this.label_Version.Text = "Version:";
            // 
            // SystemInfo_Form
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(30)))), ((int)(((byte)(30)))), ((int)(((byte)(30)))));
            this.ClientSize = new System.Drawing.Size(284, 231);
            this.Controls.Add(this.Button_Refresh);
            this.Controls.Add(this.label_Device_value);
            this.Controls.Add(this.label_Version_value);
            this.Controls.Add(this.label_Right_Controller_ModelNumber_value);
            this.Controls.Add(this.label_Right_Controller_Type_value);
            this.Controls.Add(this.label_Left_Controller_ModelNumber_value);
            this.Controls.Add(this.label_Left_Controller_Type_value);
            this.Controls.Add(this.label_HMD_ModelNumber_value);
            this.Controls.Add(this.label_HMD_Type_value);
            this.Controls.Add(this.label_Right_Controller);
            this.Controls.Add(this.label_Left_Controller);
            this.Controls.Add(this.label_HMD);
            this.Controls.Add(this.label_Device);
            this.Controls.Add(this.label_Version);
            this.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SystemInfo_Form";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion








    }
}
