/*
 * A horizontal slider control for a speed value. The user drags a small button along a background
 * line, or code calls SetValue, and the integer Value between 5 and 20 is shown on the button as
 * Value / 10 with one decimal. All mouse handling is on the label that fills the button. Any
 * change of that label's text raises ScrollValueChanged with the text, and releasing the mouse
 * raises ScrollBarMouseup. SetEnable and SetDisable swap colours and the background image, and
 * while the control is disabled they block dragging and SetValue.
 */
using GalbeRio.Properties;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GalbeRio
{
    /// <summary>
    /// Carries the slider's display text, such as "1.2", to ScrollValueChanged handlers.
    /// </summary>
    public class ScrollValueChangedEventArgs : EventArgs
    {
        private string message;

        public ScrollValueChangedEventArgs(string message)
        {
            this.message = message;
        }
        public string Message
        {
            get { return message; }
        }
    }

    public class RENRITRO_HScroll_Speed : UserControl
    {
        public event ScrollValueChangedHandle ScrollValueChanged;
        public event ScrollBarMouseupHandle ScrollBarMouseup;
        protected override CreateParams CreateParams
        {
            get
            {
                //解决MDI背景慢速重绘的问题
                var cp = base.CreateParams;
                cp.ExStyle |= 0x02000000;
                return cp;
            }
        }

        /// <summary>
        /// These are the bounds of Value. SetValue checks the literals 5 and 20 rather than these
        /// fields, so both must change together.
        /// </summary>
        private int Max = 20, Min = 5;
        public int Value = 10;
        private bool Enable = true;
        private Image Line_Enable = Resources.line,Line_Disable=Resources.line_false;
        private System.ComponentModel.IContainer components;
        private RENRITRO_Button Slide;
        private Label Slide_Value;

        public RENRITRO_HScroll_Speed()
        {
            InitializeComponent();
        }
        //滑块
        #region 滑块--鼠标左键按下，移动鼠标改变滑块位置
        //是否鼠标按下  
        private Boolean isMouseDown = false;
        /// <summary>
        /// Each move takes the delta from this position and then resets it, so movement past an
        /// edge is not saved up.
        /// </summary>
        private int MouseXToScreen;//鼠标按下时的屏幕坐标
        private void Slide_Value_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (Enable)
                {
                    //记录位置  
                    MouseXToScreen = Control.MousePosition.X;
                    //设置布尔值  
                    this.isMouseDown = true;
                }
            }
        }
        //在窗口的MouseMove依然可以控制  
        private void Slide_Value_MouseMove(object sender, MouseEventArgs e)
        {
            //判断布尔变量，左键摁下时  
            if (isMouseDown == true)
            {
                if (Enable)
                {
                    //按下状态下鼠标移动  
                    int _total = Control.MousePosition.X - MouseXToScreen;
                    // Clamps the slide to the range 0 to Width - Slide.Width.
                    if ((Slide.Location.X + _total) < 0)
                    {
                        //到最左边了 
                        Slide.Location = new Point(0, 0);
                    }
                    else if ((Slide.Location.X + _total + Slide.Size.Width) > this.Size.Width)
                    {
                        //到最右边了 
                        Slide.Location = new Point(this.Size.Width - Slide.Size.Width, 0);
                    }
                    else
                    {
                        Slide.Location = new Point(Slide.Location.X + _total, 0);
                    }
                    MouseXToScreen = Control.MousePosition.X;
                    // Integer mapping of the position onto Min..Max, truncated. With a control
                    // width of 192 and a slide width of 20 the track is 172 px, so X = 86 gives 5
                    // + 86*15/172 = 5 + 7 = 12, shown as "1.2".
                    Value = Min + Slide.Location.X * (Max - Min) / (this.Size.Width - Slide.Width);
                    // Setting Text raises Slide_Value_TextChanged and so ScrollValueChanged, but
                    // only when the text differs, so moves within one step stay silent.
                    Slide_Value.Text = ((float)Value / 10).ToString("0.0");
                }
            }
        }
        #endregion

        private void Slide_Value_MouseEnter(object sender, EventArgs e)
        {
            if (Enable)
            {
                this.Cursor = System.Windows.Forms.Cursors.Hand;
            }
        }

        private void Slide_Value_MouseLeave(object sender, EventArgs e)
        {
            this.Cursor = System.Windows.Forms.Cursors.Default;
        }

        /// <summary>
        /// Ends any drag and raises ScrollBarMouseup for every button release on the label, whether
        /// the control is enabled or not.
        /// </summary>
        private void Slide_Value_MouseUp(object sender, MouseEventArgs e)
        {
            isMouseDown = false;
            if (ScrollBarMouseup != null)
            {
                ScrollBarMouseup(this, e);
            }
        }

        /// <summary>
        /// Returns false without any change when the control is disabled or the value is outside
        /// 5..20. Otherwise it places the slide by the inverse mapping: 12 on a 172 px track gives
        /// X = 7*172/15 = 80.
        /// </summary>
        public Boolean SetValue(int value)
        {
            if (!Enable)
                return false;

            if (value > 20 || value < 5)
                return false;

            Slide.Location = new Point((value - Min) * (this.Size.Width - Slide.Width) / (Max - Min), 0);
            Value = value;
            Slide_Value.Text = ((float)Value / 10).ToString("0.0");
            return true;
        }

        public void SetEnable()
        {
            if (!Enable)
            {
                Slide.BorderColor = System.Drawing.Color.FromArgb(5, 195, 222);
                Slide_Value.ForeColor = Color.White;
                Slide.BackColor = Color.Black;
                this.BackgroundImage = Line_Enable;
                Enable = true;
            }
        }

        private void Slide_Value_TextChanged(object sender, EventArgs e)
        {
            if (ScrollValueChanged != null)
            {
                ScrollValueChanged(this, new ScrollValueChangedEventArgs(Slide_Value.Text));
            }
        }

        /// <summary>
        /// Changes only the appearance and the Enable flag; Value and the slide position are kept,
        /// and a drag in progress stops moving because MouseMove also checks Enable.
        /// </summary>
        public void SetDisable()
        {
            if (Enable)
            {
                Slide.BorderColor = System.Drawing.Color.FromArgb(19, 79, 95);
                Slide_Value.ForeColor = Color.FromArgb(82, 94, 104);
                Slide.BackColor = Color.FromArgb(24, 36, 46);
                this.BackgroundImage = Line_Disable;
                Enable = false;
            }
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: a 20x16 slide in a 192x16 control, with the label docked to fill the
        /// slide so it receives all mouse events and carries the drag handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.Slide = new RENRITRO_Button(this.components);
            this.Slide_Value = new System.Windows.Forms.Label();
            this.Slide.SuspendLayout();
            this.SuspendLayout();
            // 
            // Slide
            // 
            this.Slide.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.Slide.BackColor = System.Drawing.Color.Black;
            this.Slide.BorderColor = System.Drawing.Color.FromArgb(5, 195, 222);
            this.Slide.BorderSize = 3;
            this.Slide.Controls.Add(this.Slide_Value);
            this.Slide.Location = new System.Drawing.Point(57, 0);
            this.Slide.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Slide.Name = "Slide";
            this.Slide.Size = new System.Drawing.Size(20, 16);
            this.Slide.TabIndex = 0;
            // 
            // Slide_Value
            // 
            this.Slide_Value.BackColor = System.Drawing.Color.Transparent;
            this.Slide_Value.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Slide_Value.Font = new System.Drawing.Font("微软雅黑", 6.5F);
            this.Slide_Value.ForeColor = System.Drawing.Color.White;
            this.Slide_Value.Location = new System.Drawing.Point(0, 0);
            this.Slide_Value.Name = "Slide_Value";
            this.Slide_Value.Size = new System.Drawing.Size(20, 16);
            this.Slide_Value.TabIndex = 0;
            this.Slide_Value.Text = "1.0";
            this.Slide_Value.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.Slide_Value.TextChanged += new System.EventHandler(this.Slide_Value_TextChanged);
            this.Slide_Value.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Slide_Value_MouseDown);
            this.Slide_Value.MouseEnter += new System.EventHandler(this.Slide_Value_MouseEnter);
            this.Slide_Value.MouseLeave += new System.EventHandler(this.Slide_Value_MouseLeave);
            this.Slide_Value.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Slide_Value_MouseMove);
            this.Slide_Value.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Slide_Value_MouseUp);
            // 
            // RENRITRO_HScroll_Speed
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.BackgroundImage = global::GalbeRio.Properties.Resources.line;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.Controls.Add(this.Slide);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "RENRITRO_HScroll_Speed";
            this.Size = new System.Drawing.Size(192, 16);
            this.Slide.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
