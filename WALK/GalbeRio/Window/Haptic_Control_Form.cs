/*
 * Settings dialog that shows the haptic settings held in static members of HapticDriver and writes
 * each change straight back to them. The constructor loads the enable flag and four levels into
 * the controls. Each ValueChanged handler then copies its control's value into the matching level.
 * The Test buttons only record the current level and a start tick in HapticDriver, so this form
 * itself never vibrates anything. The enable checkbox also greys out the whole panel of level
 * controls.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace GalbeRio.Window
{
    public class Haptic_Control_Form : Form
    {
        private System.ComponentModel.IContainer components;
        private NumericUpDown numericUpDown_controller;
        private Panel panel_haptic;
        private CheckBox checkBox_haptic;
        /// <summary>
        /// Despite its name this is an underlined Label, and its Click event acts like a link.
        /// </summary>
        private Label button_restore;
        private Button button_cruise_test;
        private Label label_haptic_cruise;
        private NumericUpDown numericUpDown_cruise;
        private Button button_back_test;
        private Label label_haptic_back;
        private NumericUpDown numericUpDown_back;
        private Button button_lateral_test;
        private Label label_haptic_lateral;
        private NumericUpDown numericUpDown_lateral;
        private Button button_controller_test;
        private Label label_haptic_controller_vibration;

        public Haptic_Control_Form()
        {
            InitializeComponent();
            // InitializeComponent must run first, because every control field is null until it
            // does; setting Value below also raises ValueChanged, which writes the same value back
            // to HapticDriver.
            checkBox_haptic.Checked = HapticDriver.Haptic_Module_Enable;
            panel_haptic.Enabled = HapticDriver.Haptic_Module_Enable;
            // Each up/down has a Maximum of 5 and the default Minimum of 0, so a stored level
            // outside 0..5 makes this assignment throw ArgumentOutOfRangeException.
            numericUpDown_controller.Value = HapticDriver.Haptic_Module_by_VR_Controller_Level;
            numericUpDown_lateral.Value = HapticDriver.Haptic_Module_by_Lateral_Level;
            numericUpDown_back.Value = HapticDriver.Haptic_Module_by_Backward_Level;
            numericUpDown_cruise.Value = HapticDriver.Haptic_Module_by_Cruise_Level;
        }

        private void checkBox_haptic_CheckedChanged(object sender, EventArgs e)
        {
            HapticDriver.Haptic_Module_Enable = checkBox_haptic.Checked;
            // Disabling the panel blocks every level, Test and Restore control, but the stored
            // levels are kept.
            panel_haptic.Enabled = HapticDriver.Haptic_Module_Enable;
        }

        private void numericUpDown_controller_ValueChanged(object sender, EventArgs e)
        {
            HapticDriver.Haptic_Module_by_VR_Controller_Level = (int)numericUpDown_controller.Value;
        }

        private void button_controller_test_Click(object sender, EventArgs e)
        {
            // Reads the driver's level rather than the control, which is equal because
            // ValueChanged already copied it; for example, level 3 sets Vibrate_Test_Value to 3
            // and Vibrate_Start_Time to the current millisecond tick count.
            HapticDriver.Vibrate_Test_Value = HapticDriver.Haptic_Module_by_VR_Controller_Level;
            HapticDriver.Vibrate_Start_Time = Environment.TickCount;
        }

        private void numericUpDown_lateral_ValueChanged(object sender, EventArgs e)
        {
            HapticDriver.Haptic_Module_by_Lateral_Level = (int)numericUpDown_lateral.Value;
        }

        private void button_lateral_test_Click(object sender, EventArgs e)
        {
            HapticDriver.Vibrate_Test_Value = HapticDriver.Haptic_Module_by_Lateral_Level;
            HapticDriver.Vibrate_Start_Time = Environment.TickCount;
        }

        private void numericUpDown_back_ValueChanged(object sender, EventArgs e)
        {
            HapticDriver.Haptic_Module_by_Backward_Level = (int)numericUpDown_back.Value;
        }

        private void button_back_test_Click(object sender, EventArgs e)
        {
            HapticDriver.Vibrate_Test_Value = HapticDriver.Haptic_Module_by_Backward_Level;
            HapticDriver.Vibrate_Start_Time = Environment.TickCount;
        }

        private void numericUpDown_cruise_ValueChanged(object sender, EventArgs e)
        {
            HapticDriver.Haptic_Module_by_Cruise_Level = (int)numericUpDown_cruise.Value;
        }

        private void button_cruise_test_Click(object sender, EventArgs e)
        {
            HapticDriver.Vibrate_Test_Value = HapticDriver.Haptic_Module_by_Cruise_Level;
            HapticDriver.Vibrate_Start_Time = Environment.TickCount;
        }

        private void button_restore_Click(object sender, EventArgs e)
        {
            // Setting the controls rather than HapticDriver directly lets their ValueChanged
            // handlers push each default into the driver; a control already at its default raises
            // no event, and the driver already holds that value.
            numericUpDown_controller.Value = HapticDriver.Haptic_Module_by_VR_Controller_Default;
            numericUpDown_lateral.Value = HapticDriver.Haptic_Module_by_Lateral_Level_Default;
            numericUpDown_back.Value = HapticDriver.Haptic_Module_by_Backward_Level_Default;
            numericUpDown_cruise.Value = HapticDriver.Haptic_Module_by_Cruise_Level_Default;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// ReadOnly on the up/downs blocks typing, so values change only through the arrows and
        /// stay within 0..5.
        /// </summary>
        private void InitializeComponent()
        {
            this.numericUpDown_controller = new NumericUpDown();
            this.panel_haptic = new Panel();
            this.button_restore = new Label();
            this.button_cruise_test = new Button();
            this.label_haptic_cruise = new Label();
            this.numericUpDown_cruise = new NumericUpDown();
            this.button_back_test = new Button();
            this.label_haptic_back = new Label();
            this.numericUpDown_back = new NumericUpDown();
            this.button_lateral_test = new Button();
            this.label_haptic_lateral = new Label();
            this.numericUpDown_lateral = new NumericUpDown();
            this.button_controller_test = new Button();
            this.label_haptic_controller_vibration = new Label();
            this.checkBox_haptic = new CheckBox();
            ((ISupportInitialize)this.numericUpDown_controller).BeginInit();
            this.panel_haptic.SuspendLayout();
            ((ISupportInitialize)this.numericUpDown_cruise).BeginInit();
            ((ISupportInitialize)this.numericUpDown_back).BeginInit();
            ((ISupportInitialize)this.numericUpDown_lateral).BeginInit();
            this.SuspendLayout();
            // 
            // numericUpDown_controller
            // 
            this.numericUpDown_controller.BackColor = Color.FromArgb(30, 30, 30);
            this.numericUpDown_controller.BorderStyle = BorderStyle.FixedSingle;
            this.numericUpDown_controller.Font = new Font("微软雅黑", 10F, FontStyle.Bold);
            this.numericUpDown_controller.ForeColor = Color.White;
            this.numericUpDown_controller.Location = new Point(186, 33);
            this.numericUpDown_controller.Maximum = new decimal(new int[] { 5, 0, 0, 0 });
            this.numericUpDown_controller.Name = "numericUpDown_controller";
            this.numericUpDown_controller.ReadOnly = true;
            this.numericUpDown_controller.Size = new Size(60, 25);
            this.numericUpDown_controller.TabIndex = 0;
            this.numericUpDown_controller.TextAlign = HorizontalAlignment.Center;
            this.numericUpDown_controller.ValueChanged += new EventHandler(this.numericUpDown_controller_ValueChanged);
            // 
            // panel_haptic
            // 
            this.panel_haptic.BorderStyle = BorderStyle.FixedSingle;
            this.panel_haptic.Controls.Add(this.button_restore);
            this.panel_haptic.Controls.Add(this.button_cruise_test);
            this.panel_haptic.Controls.Add(this.label_haptic_cruise);
            this.panel_haptic.Controls.Add(this.numericUpDown_cruise);
            this.panel_haptic.Controls.Add(this.button_back_test);
            this.panel_haptic.Controls.Add(this.label_haptic_back);
            this.panel_haptic.Controls.Add(this.numericUpDown_back);
            this.panel_haptic.Controls.Add(this.button_lateral_test);
            this.panel_haptic.Controls.Add(this.label_haptic_lateral);
            this.panel_haptic.Controls.Add(this.numericUpDown_lateral);
            this.panel_haptic.Controls.Add(this.button_controller_test);
            this.panel_haptic.Controls.Add(this.label_haptic_controller_vibration);
            this.panel_haptic.Controls.Add(this.numericUpDown_controller);
            this.panel_haptic.Dock = DockStyle.Bottom;
            this.panel_haptic.Font = new Font("微软雅黑", 9F);
            this.panel_haptic.Location = new Point(0, 39);
            this.panel_haptic.Name = "panel_haptic";
            this.panel_haptic.Size = new Size(325, 292);
            this.panel_haptic.TabIndex = 1;
            // 
            // button_restore
            // 
            this.button_restore.AutoSize = true;
            this.button_restore.Font = new Font("微软雅黑", 9F, FontStyle.Underline, GraphicsUnit.Point, ((byte)(134)));
            this.button_restore.ForeColor = Color.White;
            this.button_restore.Location = new Point(208, 273);
            this.button_restore.Name = "button_restore";
            this.button_restore.Size = new Size(104, 17);
            this.button_restore.TabIndex = 58;
            this.button_restore.Text = "Restore Defaults";
            this.button_restore.Click += new EventHandler(this.button_restore_Click);
            // 
            // button_cruise_test
            // 
            this.button_cruise_test.FlatStyle = FlatStyle.Flat;
            this.button_cruise_test.Font = new Font("微软雅黑", 8F, FontStyle.Bold);
            this.button_cruise_test.ForeColor = Color.White;
            this.button_cruise_test.Location = new Point(252, 222);
            this.button_cruise_test.Name = "button_cruise_test";
            this.button_cruise_test.Size = new Size(60, 25);
            this.button_cruise_test.TabIndex = 57;
            this.button_cruise_test.Text = "Test";
            this.button_cruise_test.UseVisualStyleBackColor = true;
            this.button_cruise_test.Click += new EventHandler(this.button_cruise_test_Click);
            // 
            // label_haptic_cruise
            // 
            this.label_haptic_cruise.BackColor = Color.Transparent;
            this.label_haptic_cruise.Font = new Font("微软雅黑", 10F, FontStyle.Bold);
            this.label_haptic_cruise.ForeColor = Color.White;
            this.label_haptic_cruise.ImeMode = ImeMode.NoControl;
            this.label_haptic_cruise.Location = new Point(11, 199);
            this.label_haptic_cruise.Margin = new Padding(3, 10, 3, 3);
            this.label_haptic_cruise.Name = "label_haptic_cruise";
            this.label_haptic_cruise.Size = new Size(301, 19);
            this.label_haptic_cruise.TabIndex = 56;
            this.label_haptic_cruise.Text = "Trigger By Cruise Movement";
            // 
            // numericUpDown_cruise
            // 
            this.numericUpDown_cruise.BackColor = Color.FromArgb(30, 30, 30);
            this.numericUpDown_cruise.BorderStyle = BorderStyle.FixedSingle;
            this.numericUpDown_cruise.Font = new Font("微软雅黑", 10F, FontStyle.Bold);
            this.numericUpDown_cruise.ForeColor = Color.White;
            this.numericUpDown_cruise.Location = new Point(186, 222);
            this.numericUpDown_cruise.Maximum = new decimal(new int[] { 5, 0, 0, 0 });
            this.numericUpDown_cruise.Name = "numericUpDown_cruise";
            this.numericUpDown_cruise.ReadOnly = true;
            this.numericUpDown_cruise.Size = new Size(60, 25);
            this.numericUpDown_cruise.TabIndex = 55;
            this.numericUpDown_cruise.TextAlign = HorizontalAlignment.Center;
            this.numericUpDown_cruise.ValueChanged += new EventHandler(this.numericUpDown_cruise_ValueChanged);
            // 
            // button_back_test
            // 
            this.button_back_test.FlatStyle = FlatStyle.Flat;
            this.button_back_test.Font = new Font("微软雅黑", 8F, FontStyle.Bold);
            this.button_back_test.ForeColor = Color.White;
            this.button_back_test.Location = new Point(252, 159);
            this.button_back_test.Name = "button_back_test";
            this.button_back_test.Size = new Size(60, 25);
            this.button_back_test.TabIndex = 54;
            this.button_back_test.Text = "Test";
            this.button_back_test.UseVisualStyleBackColor = true;
            this.button_back_test.Click += new EventHandler(this.button_back_test_Click);
            // 
            // label_haptic_back
            // 
            this.label_haptic_back.BackColor = Color.Transparent;
            this.label_haptic_back.Font = new Font("微软雅黑", 10F, FontStyle.Bold);
            this.label_haptic_back.ForeColor = Color.White;
            this.label_haptic_back.ImeMode = ImeMode.NoControl;
            this.label_haptic_back.Location = new Point(11, 136);
            this.label_haptic_back.Margin = new Padding(3, 10, 3, 3);
            this.label_haptic_back.Name = "label_haptic_back";
            this.label_haptic_back.Size = new Size(301, 19);
            this.label_haptic_back.TabIndex = 53;
            this.label_haptic_back.Text = "Trigger By Backward Movement";
            // 
            // numericUpDown_back
            // 
            this.numericUpDown_back.BackColor = Color.FromArgb(30, 30, 30);
            this.numericUpDown_back.BorderStyle = BorderStyle.FixedSingle;
            this.numericUpDown_back.Font = new Font("微软雅黑", 10F, FontStyle.Bold);
            this.numericUpDown_back.ForeColor = Color.White;
            this.numericUpDown_back.Location = new Point(186, 159);
            this.numericUpDown_back.Maximum = new decimal(new int[] { 5, 0, 0, 0 });
            this.numericUpDown_back.Name = "numericUpDown_back";
            this.numericUpDown_back.ReadOnly = true;
            this.numericUpDown_back.Size = new Size(60, 25);
            this.numericUpDown_back.TabIndex = 52;
            this.numericUpDown_back.TextAlign = HorizontalAlignment.Center;
            this.numericUpDown_back.ValueChanged += new EventHandler(this.numericUpDown_back_ValueChanged);
            // 
            // button_lateral_test
            // 
            this.button_lateral_test.FlatStyle = FlatStyle.Flat;
            this.button_lateral_test.Font = new Font("微软雅黑", 8F, FontStyle.Bold);
            this.button_lateral_test.ForeColor = Color.White;
            this.button_lateral_test.Location = new Point(252, 96);
            this.button_lateral_test.Name = "button_lateral_test";
            this.button_lateral_test.Size = new Size(60, 25);
            this.button_lateral_test.TabIndex = 51;
            this.button_lateral_test.Text = "Test";
            this.button_lateral_test.UseVisualStyleBackColor = true;
            this.button_lateral_test.Click += new EventHandler(this.button_lateral_test_Click);
            // 
            // label_haptic_lateral
            // 
            this.label_haptic_lateral.BackColor = Color.Transparent;
            this.label_haptic_lateral.Font = new Font("微软雅黑", 10F, FontStyle.Bold);
            this.label_haptic_lateral.ForeColor = Color.White;
            this.label_haptic_lateral.ImeMode = ImeMode.NoControl;
            this.label_haptic_lateral.Location = new Point(11, 73);
            this.label_haptic_lateral.Margin = new Padding(3, 10, 3, 3);
            this.label_haptic_lateral.Name = "label_haptic_lateral";
            this.label_haptic_lateral.Size = new Size(301, 19);
            this.label_haptic_lateral.TabIndex = 50;
            this.label_haptic_lateral.Text = "Trigger By Lateral Movement";
            // 
            // numericUpDown_lateral
            // 
            this.numericUpDown_lateral.BackColor = Color.FromArgb(30, 30, 30);
            this.numericUpDown_lateral.BorderStyle = BorderStyle.FixedSingle;
            this.numericUpDown_lateral.Font = new Font("微软雅黑", 10F, FontStyle.Bold);
            this.numericUpDown_lateral.ForeColor = Color.White;
            this.numericUpDown_lateral.Location = new Point(186, 96);
            this.numericUpDown_lateral.Maximum = new decimal(new int[] { 5, 0, 0, 0 });
            this.numericUpDown_lateral.Name = "numericUpDown_lateral";
            this.numericUpDown_lateral.ReadOnly = true;
            this.numericUpDown_lateral.Size = new Size(60, 25);
            this.numericUpDown_lateral.TabIndex = 49;
            this.numericUpDown_lateral.TextAlign = HorizontalAlignment.Center;
            this.numericUpDown_lateral.ValueChanged += new EventHandler(this.numericUpDown_lateral_ValueChanged);
            // 
            // button_controller_test
            // 
            this.button_controller_test.FlatStyle = FlatStyle.Flat;
            this.button_controller_test.Font = new Font("微软雅黑", 8F, FontStyle.Bold);
            this.button_controller_test.ForeColor = Color.White;
            this.button_controller_test.Location = new Point(252, 33);
            this.button_controller_test.Name = "button_controller_test";
            this.button_controller_test.Size = new Size(60, 25);
            this.button_controller_test.TabIndex = 48;
            this.button_controller_test.Text = "Test";
            this.button_controller_test.UseVisualStyleBackColor = true;
            this.button_controller_test.Click += new EventHandler(this.button_controller_test_Click);
            // 
            // label_haptic_controller_vibration
            // 
            this.label_haptic_controller_vibration.BackColor = Color.Transparent;
            this.label_haptic_controller_vibration.Font = new Font("微软雅黑", 10F, FontStyle.Bold);
            this.label_haptic_controller_vibration.ForeColor = Color.White;
            this.label_haptic_controller_vibration.ImeMode = ImeMode.NoControl;
            this.label_haptic_controller_vibration.Location = new Point(11, 10);
            this.label_haptic_controller_vibration.Margin = new Padding(3, 10, 3, 3);
            this.label_haptic_controller_vibration.Name = "label_haptic_controller_vibration";
            this.label_haptic_controller_vibration.Size = new Size(301, 19);
            this.label_haptic_controller_vibration.TabIndex = 47;
            this.label_haptic_controller_vibration.Text = "Trigger By Controller Vibration";
            // 
            // checkBox_haptic
            // 
            this.checkBox_haptic.AutoSize = true;
            this.checkBox_haptic.Font = new Font("微软雅黑", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(134)));
            this.checkBox_haptic.ForeColor = Color.White;
            this.checkBox_haptic.Location = new Point(12, 12);
            this.checkBox_haptic.Name = "checkBox_haptic";
            this.checkBox_haptic.Size = new Size(180, 21);
            this.checkBox_haptic.TabIndex = 1;
            this.checkBox_haptic.Text = "Haptic Module Vibration";
            this.checkBox_haptic.UseVisualStyleBackColor = true;
            this.checkBox_haptic.CheckedChanged += new EventHandler(this.checkBox_haptic_CheckedChanged);
            // 
            // Haptic_Control_Form
            // 
            this.AutoScaleDimensions = new SizeF(8F, 17F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(30, 30, 30);
            this.ClientSize = new Size(325, 331);
            this.Controls.Add(this.checkBox_haptic);
            this.Controls.Add(this.panel_haptic);
            this.Font = new Font("微软雅黑", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(134)));
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Margin = new Padding(3, 4, 3, 4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Haptic_Control_Form";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "☢";
            ((ISupportInitialize)this.numericUpDown_controller).EndInit();
            this.panel_haptic.ResumeLayout(false);
            this.panel_haptic.PerformLayout();
            ((ISupportInitialize)this.numericUpDown_cruise).EndInit();
            ((ISupportInitialize)this.numericUpDown_back).EndInit();
            ((ISupportInitialize)this.numericUpDown_lateral).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
