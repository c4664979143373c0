namespace GalbeRio.Window
{
    partial class SystemInfo_Form
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.label_Version = new System.Windows.Forms.Label();
            this.label_Device = new System.Windows.Forms.Label();
            this.label_HMD = new System.Windows.Forms.Label();
            this.label_Left_Controller = new System.Windows.Forms.Label();
            this.label_Right_Controller = new System.Windows.Forms.Label();
            this.label_HMD_Type_value = new System.Windows.Forms.Label();
            this.label_HMD_ModelNumber_value = new System.Windows.Forms.Label();
            this.label_Left_Controller_ModelNumber_value = new System.Windows.Forms.Label();
            this.label_Left_Controller_Type_value = new System.Windows.Forms.Label();
            this.label_Right_Controller_ModelNumber_value = new System.Windows.Forms.Label();
            this.label_Right_Controller_Type_value = new System.Windows.Forms.Label();
            this.label_Version_value = new System.Windows.Forms.Label();
            this.label_Device_value = new System.Windows.Forms.Label();
            this.button_Update = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label_Version
            // 
            this.label_Version.AutoSize = true;
            this.label_Version.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label_Version.ForeColor = System.Drawing.Color.White;
            this.label_Version.Location = new System.Drawing.Point(12, 9);
            this.label_Version.Name = "label_Version";
            this.label_Version.Size = new System.Drawing.Size(58, 17);
            this.label_Version.TabIndex = 0;
            this.label_Version.Text = "Version:";
            // 
            // label_Device
            // 
            this.label_Device.AutoSize = true;
            this.label_Device.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label_Device.ForeColor = System.Drawing.Color.White;
            this.label_Device.Location = new System.Drawing.Point(12, 42);
            this.label_Device.Name = "label_Device";
            this.label_Device.Size = new System.Drawing.Size(52, 17);
            this.label_Device.TabIndex = 1;
            this.label_Device.Text = "Device:";
            // 
            // label_HMD
            // 
            this.label_HMD.AutoSize = true;
            this.label_HMD.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label_HMD.ForeColor = System.Drawing.Color.White;
            this.label_HMD.Location = new System.Drawing.Point(12, 75);
            this.label_HMD.Name = "label_HMD";
            this.label_HMD.Size = new System.Drawing.Size(43, 17);
            this.label_HMD.TabIndex = 2;
            this.label_HMD.Text = "HMD:";
            // 
            // label_Left_Controller
            // 
            this.label_Left_Controller.AutoSize = true;
            this.label_Left_Controller.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label_Left_Controller.ForeColor = System.Drawing.Color.White;
            this.label_Left_Controller.Location = new System.Drawing.Point(12, 124);
            this.label_Left_Controller.Name = "label_Left_Controller";
            this.label_Left_Controller.Size = new System.Drawing.Size(101, 17);
            this.label_Left_Controller.TabIndex = 3;
            this.label_Left_Controller.Text = "Left Controller:";
            // 
            // label_Right_Controller
            // 
            this.label_Right_Controller.AutoSize = true;
            this.label_Right_Controller.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label_Right_Controller.ForeColor = System.Drawing.Color.White;
            this.label_Right_Controller.Location = new System.Drawing.Point(12, 173);
            this.label_Right_Controller.Name = "label_Right_Controller";
            this.label_Right_Controller.Size = new System.Drawing.Size(110, 17);
            this.label_Right_Controller.TabIndex = 4;
            this.label_Right_Controller.Text = "Right Controller:";
            // 
            // label_HMD_Type_value
            // 
            this.label_HMD_Type_value.AutoSize = true;
            this.label_HMD_Type_value.Font = new System.Drawing.Font("微软雅黑", 7F);
            this.label_HMD_Type_value.ForeColor = System.Drawing.Color.White;
            this.label_HMD_Type_value.Location = new System.Drawing.Point(12, 92);
            this.label_HMD_Type_value.Name = "label_HMD_Type_value";
            this.label_HMD_Type_value.Size = new System.Drawing.Size(0, 16);
            this.label_HMD_Type_value.TabIndex = 5;
            // 
            // label_HMD_ModelNumber_value
            // 
            this.label_HMD_ModelNumber_value.AutoSize = true;
            this.label_HMD_ModelNumber_value.Font = new System.Drawing.Font("微软雅黑", 7F);
            this.label_HMD_ModelNumber_value.ForeColor = System.Drawing.Color.White;
            this.label_HMD_ModelNumber_value.Location = new System.Drawing.Point(12, 108);
            this.label_HMD_ModelNumber_value.Name = "label_HMD_ModelNumber_value";
            this.label_HMD_ModelNumber_value.Size = new System.Drawing.Size(0, 16);
            this.label_HMD_ModelNumber_value.TabIndex = 6;
            // 
            // label_Left_Controller_ModelNumber_value
            // 
            this.label_Left_Controller_ModelNumber_value.AutoSize = true;
            this.label_Left_Controller_ModelNumber_value.Font = new System.Drawing.Font("微软雅黑", 7F);
            this.label_Left_Controller_ModelNumber_value.ForeColor = System.Drawing.Color.White;
            this.label_Left_Controller_ModelNumber_value.Location = new System.Drawing.Point(12, 157);
            this.label_Left_Controller_ModelNumber_value.Name = "label_Left_Controller_ModelNumber_value";
            this.label_Left_Controller_ModelNumber_value.Size = new System.Drawing.Size(0, 16);
            this.label_Left_Controller_ModelNumber_value.TabIndex = 8;
            // 
            // label_Left_Controller_Type_value
            // 
            this.label_Left_Controller_Type_value.AutoSize = true;
            this.label_Left_Controller_Type_value.Font = new System.Drawing.Font("微软雅黑", 7F);
            this.label_Left_Controller_Type_value.ForeColor = System.Drawing.Color.White;
            this.label_Left_Controller_Type_value.Location = new System.Drawing.Point(12, 141);
            this.label_Left_Controller_Type_value.Name = "label_Left_Controller_Type_value";
            this.label_Left_Controller_Type_value.Size = new System.Drawing.Size(0, 16);
            this.label_Left_Controller_Type_value.TabIndex = 7;
            // 
            // label_Right_Controller_ModelNumber_value
            // 
            this.label_Right_Controller_ModelNumber_value.AutoSize = true;
            this.label_Right_Controller_ModelNumber_value.Font = new System.Drawing.Font("微软雅黑", 7F);
            this.label_Right_Controller_ModelNumber_value.ForeColor = System.Drawing.Color.White;
            this.label_Right_Controller_ModelNumber_value.Location = new System.Drawing.Point(12, 206);
            this.label_Right_Controller_ModelNumber_value.Name = "label_Right_Controller_ModelNumber_value";
            this.label_Right_Controller_ModelNumber_value.Size = new System.Drawing.Size(0, 16);
            this.label_Right_Controller_ModelNumber_value.TabIndex = 10;
            // 
            // label_Right_Controller_Type_value
            // 
            this.label_Right_Controller_Type_value.AutoSize = true;
            this.label_Right_Controller_Type_value.Font = new System.Drawing.Font("微软雅黑", 7F);
            this.label_Right_Controller_Type_value.ForeColor = System.Drawing.Color.White;
            this.label_Right_Controller_Type_value.Location = new System.Drawing.Point(12, 190);
            this.label_Right_Controller_Type_value.Name = "label_Right_Controller_Type_value";
            this.label_Right_Controller_Type_value.Size = new System.Drawing.Size(0, 16);
            this.label_Right_Controller_Type_value.TabIndex = 9;
            // 
            // label_Version_value
            // 
            this.label_Version_value.AutoSize = true;
            this.label_Version_value.Font = new System.Drawing.Font("微软雅黑", 7F);
            this.label_Version_value.ForeColor = System.Drawing.Color.White;
            this.label_Version_value.Location = new System.Drawing.Point(12, 26);
            this.label_Version_value.Name = "label_Version_value";
            this.label_Version_value.Size = new System.Drawing.Size(0, 16);
            this.label_Version_value.TabIndex = 11;
            // 
            // label_Device_value
            // 
            this.label_Device_value.AutoSize = true;
            this.label_Device_value.Font = new System.Drawing.Font("微软雅黑", 7F);
            this.label_Device_value.ForeColor = System.Drawing.Color.White;
            this.label_Device_value.Location = new System.Drawing.Point(12, 59);
            this.label_Device_value.Name = "label_Device_value";
            this.label_Device_value.Size = new System.Drawing.Size(0, 16);
            this.label_Device_value.TabIndex = 12;
            // 
            // button_Update
            // 
            this.button_Update.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.button_Update.ForeColor = System.Drawing.Color.White;
            this.button_Update.Location = new System.Drawing.Point(250, 9);
            this.button_Update.Name = "button_Update";
            this.button_Update.Size = new System.Drawing.Size(22, 22);
            this.button_Update.TabIndex = 13;
            this.button_Update.Text = "⇵";
            this.button_Update.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.button_Update.Click += new System.EventHandler(this.button_Update_Click);
            this.button_Update.MouseDown += new System.Windows.Forms.MouseEventHandler(this.button_Update_MouseDown);
            this.button_Update.MouseEnter += new System.EventHandler(this.button_Update_MouseEnter);
            this.button_Update.MouseLeave += new System.EventHandler(this.button_Update_MouseLeave);
            this.button_Update.MouseUp += new System.Windows.Forms.MouseEventHandler(this.button_Update_MouseUp);
            // 
            // SystemInfo_Form
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(30)))), ((int)(((byte)(30)))), ((int)(((byte)(30)))));
            this.ClientSize = new System.Drawing.Size(284, 231);
            this.Controls.Add(this.button_Update);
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
            this.Text = "⚙";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label_Version;
        private System.Windows.Forms.Label label_Device;
        private System.Windows.Forms.Label label_HMD;
        private System.Windows.Forms.Label label_Left_Controller;
        private System.Windows.Forms.Label label_Right_Controller;
        private System.Windows.Forms.Label label_HMD_Type_value;
        private System.Windows.Forms.Label label_HMD_ModelNumber_value;
        private System.Windows.Forms.Label label_Left_Controller_ModelNumber_value;
        private System.Windows.Forms.Label label_Left_Controller_Type_value;
        private System.Windows.Forms.Label label_Right_Controller_ModelNumber_value;
        private System.Windows.Forms.Label label_Right_Controller_Type_value;
        private System.Windows.Forms.Label label_Version_value;
        private System.Windows.Forms.Label label_Device_value;
        private System.Windows.Forms.Label button_Update;
    }
}
