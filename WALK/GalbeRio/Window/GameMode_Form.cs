/*
 * Lets the user pick one of four input modes and edit that mode's settings, writing every choice
 * straight into static runtime state (Runtime.GameMode.Mode, InSteamDriver.InSteamMode,
 * XinputDriver and MainForm.xinput) as soon as a control changes. The constructor builds the
 * controls and then Load_Game_Mode copies the current static state into the radios. From then on
 * each CheckedChanged handler pushes its choice back out. The four insteam_ fields cache the parts
 * of the packed InSteamMode value, and Config_Trans_inSteamCode rebuilds the whole value from them
 * on every change. Only the panel under the checked mode radio is enabled.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GalbeRio.Common;
using GalbeRio.Runtime;

namespace GalbeRio.Window
{
  public class GameMode_Form : Form
  {
    /// <summary>
    /// The four insteam_ fields hold the decoded parts of InSteamMode, and every InSteam handler
    /// rebuilds the whole packed value from all four. A handler that wrote only its own part from
    /// stale fields would overwrite the others.
    /// </summary>
    private InSteamDriver.Direction insteam_direction;

    private InSteamDriver.LeftRight insteam_leftright;

    private InSteamDriver.ControlComponent insteam_controlcomponent;

    /// <summary>
    /// Starts as Linear_Yes to match the designer's checked Linear radio; Load_Game_Mode overwrites
    /// it from the decoded InSteamMode.
    /// </summary>
    private InSteamDriver.Linear insteam_linear = InSteamDriver.Linear.Linear_Yes;

    private System.ComponentModel.IContainer components;

    private Panel panel_renritro_sdk;

    private Panel panel_insteam;

    private Panel panel_keyboard;

    private Panel panel_xinput;

    private RadioButton radioButton_renritro_sdk;

    private RadioButton radioButton_insteam;

    private RadioButton radioButton_keyboard;

    private RadioButton radioButton_xinput;

    private RadioButton radioButton_renritro_sdk_industry;

    private RadioButton radioButton_renritro_sdk_game;

    private Panel panel_ControlComponent;

    private RadioButton radioButton_Thumbstick_Index_Touch;

    private RadioButton radioButton_Thumbstick_Index_Click;

    private RadioButton radioButton_Joystick_OC_Click;

    private RadioButton radioButton_Joystick_OC_Touch;

    private RadioButton radioButton_Joystick_MR;

    private RadioButton radioButton_Grip;

    private RadioButton radioButton_Trigger;

    private RadioButton radioButton_TouchpadPress;

    private RadioButton radioButton_TouchpadTouch;

    private Panel panel_Direction;

    private RadioButton radioButton_Direction_HMD_Body;

    private RadioButton radioButton_Direction_Controller;

    private RadioButton radioButton_Direction_HMD;

    private Panel panel_Linear;

    private RadioButton radioButton_Linear_No;

    private RadioButton radioButton_Linear_Yes;

    private Panel panel_LeftRight;

    private RadioButton radioButton_Right;

    private RadioButton radioButton_Left;

    private RadioButton radioButton_Invalid;

    private Button button_Right;

    private Label label_Right;

    private Button button_Left;

    private Label label_Left;

    private Label label_Lateral;

    private Button button_Backward;

    private Label label_Backward;

    private Button button_Forward;

    private Label label_Forward;

    private RadioButton radioButton_xinput_mode2;

    private RadioButton radioButton_xinput_mode1;

    private Label label_xinput_error;

    /// <summary>
    /// InitializeComponent must run first so the controls exist and hold their designer defaults.
    /// Load_Game_Mode then runs with the handlers attached, so any radio whose checked state it
    /// changes also fires its handler.
    /// </summary>
    public GameMode_Form()
    {
      this.InitializeComponent();
      this.Load_Game_Mode();
    }

    /// <summary>
    /// Moves the stored runtime settings into the radios. If Mode matches none of the four types,
    /// the designer default (RENRITRO SDK, game mode) stays checked.
    /// </summary>
    private void Load_Game_Mode()
    {
      if (Runtime.GameMode.Mode == Runtime.GameMode.Mode_Type.RENRITRO_SDK || Runtime.GameMode.Mode == Runtime.GameMode.Mode_Type.RENRITRO_SDK_Industry)
      {
        this.radioButton_renritro_sdk.Checked = true;
      }
      else if (Runtime.GameMode.Mode == Runtime.GameMode.Mode_Type.InSteam)
      {
        this.radioButton_insteam.Checked = true;
      }
      else if (Runtime.GameMode.Mode == Runtime.GameMode.Mode_Type.Keyboard)
      {
        this.radioButton_keyboard.Checked = true;
      }
      else if (Runtime.GameMode.Mode == Runtime.GameMode.Mode_Type.Xinput)
      {
        this.radioButton_xinput.Checked = true;
      }
      // A second, independent check selects the sub-radio inside the SDK panel. For the Industry
      // type, checking the industry radio fires its handler, whose Mode guard stops a redundant
      // write.
      if (Runtime.GameMode.Mode == Runtime.GameMode.Mode_Type.RENRITRO_SDK)
      {
        this.radioButton_renritro_sdk_game.Checked = true;
      }
      else if (Runtime.GameMode.Mode == Runtime.GameMode.Mode_Type.RENRITRO_SDK_Industry)
      {
        this.radioButton_renritro_sdk_industry.Checked = true;
      }
      // InSteamMode is read as four hex nibbles. For 0x21013, >>12 gives 0x21 and %16 gives 1 for
      // linear, >>8 gives 0x210 and %16 gives 0 for direction, >>4 gives 1 for left/right, and the
      // low nibble gives 3 for the component. The leading 2 lies above the four nibbles that are
      // read.
      InSteamDriver.Linear linear = (InSteamDriver.Linear)((InSteamDriver.InSteamMode >> 12) % 16);
      // All four fields are set before any radio is checked. A check fires the matching
      // CheckedChanged handler, which writes InSteamMode back from the cached fields, so they must
      // already hold the loaded values.
      this.insteam_linear = linear;
      InSteamDriver.Direction direction = (InSteamDriver.Direction)((InSteamDriver.InSteamMode >> 8) % 16);
      this.insteam_direction = direction;
      InSteamDriver.LeftRight leftRight = (InSteamDriver.LeftRight)((InSteamDriver.InSteamMode >> 4) % 16);
      this.insteam_leftright = leftRight;
      InSteamDriver.ControlComponent controlComponent = (InSteamDriver.ControlComponent)(InSteamDriver.InSteamMode % 16);
      this.insteam_controlcomponent = controlComponent;
      // Each group falls back to its last branch for any unmatched value. If that check actually
      // changes the radio, its handler writes the fallback value back into InSteamMode. A radio
      // that is already checked fires nothing.
      if (linear == InSteamDriver.Linear.Linear_No)
      {
        this.radioButton_Linear_No.Checked = true;
      }
      else
      {
        this.radioButton_Linear_Yes.Checked = true;
      }
      if (direction == InSteamDriver.Direction.Direction_HMD)
      {
        this.radioButton_Direction_HMD.Checked = true;
      }
      else if (direction == InSteamDriver.Direction.Direction_Controller)
      {
        this.radioButton_Direction_Controller.Checked = true;
      }
      else
      {
        this.radioButton_Direction_HMD_Body.Checked = true;
      }
      if (leftRight == InSteamDriver.LeftRight.Left)
      {
        this.radioButton_Left.Checked = true;
      }
      else
      {
        this.radioButton_Right.Checked = true;
      }
      if (controlComponent == InSteamDriver.ControlComponent.TouchpadTouch)
      {
        this.radioButton_TouchpadTouch.Checked = true;
      }
      else if (controlComponent == InSteamDriver.ControlComponent.TouchpadPress)
      {
        this.radioButton_TouchpadPress.Checked = true;
      }
      else if (controlComponent == InSteamDriver.ControlComponent.Joystick_MR)
      {
        this.radioButton_Joystick_MR.Checked = true;
      }
      else if (controlComponent == InSteamDriver.ControlComponent.Joystick_OC_Touch)
      {
        this.radioButton_Joystick_OC_Touch.Checked = true;
      }
      else if (controlComponent == InSteamDriver.ControlComponent.Joystick_OC_Click)
      {
        this.radioButton_Joystick_OC_Click.Checked = true;
      }
      else if (controlComponent == InSteamDriver.ControlComponent.Thumbstick_Index_Touch)
      {
        this.radioButton_Thumbstick_Index_Touch.Checked = true;
      }
      else if (controlComponent == InSteamDriver.ControlComponent.Thumbstick_Index_Click)
      {
        this.radioButton_Thumbstick_Index_Click.Checked = true;
      }
      else if (controlComponent == InSteamDriver.ControlComponent.Trigger)
      {
        this.radioButton_Trigger.Checked = true;
      }
      else if (controlComponent == InSteamDriver.ControlComponent.Grip)
      {
        this.radioButton_Grip.Checked = true;
      }
      else
      {
        this.radioButton_Invalid.Checked = true;
      }
      // Button captions take the form "abridged key name(numeric code)", read from
      // KeyboardDriver.virtual_keys. A key whose code casts to 38 shows as its abridged name
      // followed by "(38)".
      this.button_Forward.Text = KeyboardDriver.Keys_Name_Abridge(KeyboardDriver.virtual_keys.keys_Up) + "(" + ((int)KeyboardDriver.virtual_keys.keys_Up).ToString() + ")";
      this.button_Backward.Text = KeyboardDriver.Keys_Name_Abridge(KeyboardDriver.virtual_keys.keys_Down) + "(" + ((int)KeyboardDriver.virtual_keys.keys_Down).ToString() + ")";
      this.button_Left.Text = KeyboardDriver.Keys_Name_Abridge(KeyboardDriver.virtual_keys.keys_Left) + "(" + ((int)KeyboardDriver.virtual_keys.keys_Left).ToString() + ")";
      this.button_Right.Text = KeyboardDriver.Keys_Name_Abridge(KeyboardDriver.virtual_keys.keys_Right) + "(" + ((int)KeyboardDriver.virtual_keys.keys_Right).ToString() + ")";
      // Any ControllerMode other than 1 is shown as Mode 2.
      if (XinputDriver.ControllerMode == 1)
      {
        this.radioButton_xinput_mode1.Checked = true;
      }
      else
      {
        this.radioButton_xinput_mode2.Checked = true;
      }
    }

    /// <summary>
    /// The four mode radios are all direct children of the form, so they form one exclusive group.
    /// Checking one unchecks another, and both handlers fire: this branch lights up and enables its
    /// panel, and the else branch greys out the panel being left.
    /// </summary>
    private void radioButton_renritro_sdk_CheckedChanged(object sender, EventArgs e)
    {
      if (this.radioButton_renritro_sdk.Checked)
      {
        this.radioButton_renritro_sdk.ForeColor = ComUtility.RENRITRO_COLOR;
        this.panel_renritro_sdk.Enabled = true;
        // The sub-radio decides which of the two SDK types is stored, so returning to this mode
        // restores the last game/industry choice.
        if (this.radioButton_renritro_sdk_game.Checked)
        {
          Runtime.GameMode.Mode = Runtime.GameMode.Mode_Type.RENRITRO_SDK;
        }
        else
        {
          Runtime.GameMode.Mode = Runtime.GameMode.Mode_Type.RENRITRO_SDK_Industry;
        }
      }
      else
      {
        this.radioButton_renritro_sdk.ForeColor = Color.White;
        this.panel_renritro_sdk.Enabled = false;
      }
    }

    /// <summary>
    /// The Mode guard makes the write happen only on a real change, for example not when
    /// Load_Game_Mode re-checks a radio that matches the stored type.
    /// </summary>
    private void radioButton_renritro_sdk_industry_CheckedChanged(object sender, EventArgs e)
    {
      if (this.radioButton_renritro_sdk_industry.Checked && Runtime.GameMode.Mode != Runtime.GameMode.Mode_Type.RENRITRO_SDK_Industry)
      {
        Runtime.GameMode.Mode = Runtime.GameMode.Mode_Type.RENRITRO_SDK_Industry;
      }
    }

    private void radioButton_renritro_sdk_game_CheckedChanged(object sender, EventArgs e)
    {
      if (this.radioButton_renritro_sdk_game.Checked && Runtime.GameMode.Mode != Runtime.GameMode.Mode_Type.RENRITRO_SDK)
      {
        Runtime.GameMode.Mode = Runtime.GameMode.Mode_Type.RENRITRO_SDK;
      }
    }

    /// <summary>
    /// Joins the digit "2" and the decimal text of each cached enum value into one string, then
    /// parses it as hexadecimal. If the four parts cast to 1, 0, 1 and 3, the string is "21013",
    /// giving 0x21013 (135187). Load_Game_Mode decodes this with its nibble shifts. Each part
    /// becomes a single nibble only while its value is 0 to 9.
    /// </summary>
    private int Config_Trans_inSteamCode()
    {
      string prefix = string.Empty;
      string linear = string.Empty;
      string direction = string.Empty;
      string leftRight = string.Empty;
      string controlComponent = string.Empty;
      prefix = "2";
      linear = ((int)this.insteam_linear).ToString();
      direction = ((int)this.insteam_direction).ToString();
      leftRight = ((int)this.insteam_leftright).ToString();
      controlComponent = ((int)this.insteam_controlcomponent).ToString();
      return Convert.ToInt32(prefix + linear + direction + leftRight + controlComponent, 16);
    }

    /// <summary>
    /// Selecting InSteam changes only the mode; InSteamMode keeps whatever the panel's radios last
    /// wrote.
    /// </summary>
    private void radioButton_insteam_CheckedChanged(object sender, EventArgs e)
    {
      if (this.radioButton_insteam.Checked)
      {
        this.radioButton_insteam.ForeColor = ComUtility.RENRITRO_COLOR;
        this.panel_insteam.Enabled = true;
        Runtime.GameMode.Mode = Runtime.GameMode.Mode_Type.InSteam;
      }
      else
      {
        this.radioButton_insteam.ForeColor = Color.White;
        this.panel_insteam.Enabled = false;
      }
    }

    /// <summary>
    /// Every InSteam parameter handler follows the same pattern. It acts only for the radio being
    /// checked, because the one being unchecked in the same panel also fires. It updates its cached
    /// field, then re-encodes all four fields into InSteamMode.
    /// </summary>
    private void radioButton_Left_CheckedChanged(object sender, EventArgs e)
    {
      if (this.radioButton_Left.Checked)
      {
        this.insteam_leftright = InSteamDriver.LeftRight.Left;
        InSteamDriver.InSteamMode = this.Config_Trans_inSteamCode();
      }
    }

    private void radioButton_Right_CheckedChanged(object sender, EventArgs e)
    {
      if (this.radioButton_Right.Checked)
      {
        this.insteam_leftright = InSteamDriver.LeftRight.Right;
        InSteamDriver.InSteamMode = this.Config_Trans_inSteamCode();
      }
    }

    /// <summary>
    /// Linear and Nonlinear share panel_Linear, so only one of the two handlers passes its Checked
    /// test per change.
    /// </summary>
    private void radioButton_Linear_Yes_CheckedChanged(object sender, EventArgs e)
    {
      if (this.radioButton_Linear_Yes.Checked)
      {
        this.insteam_linear = InSteamDriver.Linear.Linear_Yes;
        InSteamDriver.InSteamMode = this.Config_Trans_inSteamCode();
      }
    }

    private void radioButton_Linear_No_CheckedChanged(object sender, EventArgs e)
    {
      if (this.radioButton_Linear_No.Checked)
      {
        this.insteam_linear = InSteamDriver.Linear.Linear_No;
        InSteamDriver.InSteamMode = this.Config_Trans_inSteamCode();
      }
    }

    /// <summary>
    /// The radio labelled "Body" is wired to Direction_Controller, so the label text and the stored
    /// enum name differ.
    /// </summary>
    private void radioButton_Direction_HMD_CheckedChanged(object sender, EventArgs e)
    {
      if (this.radioButton_Direction_HMD.Checked)
      {
        this.insteam_direction = InSteamDriver.Direction.Direction_HMD;
        InSteamDriver.InSteamMode = this.Config_Trans_inSteamCode();
      }
    }

    private void radioButton_Direction_Controller_CheckedChanged(object sender, EventArgs e)
    {
      if (this.radioButton_Direction_Controller.Checked)
      {
        this.insteam_direction = InSteamDriver.Direction.Direction_Controller;
        InSteamDriver.InSteamMode = this.Config_Trans_inSteamCode();
      }
    }

    private void radioButton_Direction_HMD_Body_CheckedChanged(object sender, EventArgs e)
    {
      if (this.radioButton_Direction_HMD_Body.Checked)
      {
        this.insteam_direction = InSteamDriver.Direction.Direction_HMD_Body;
        InSteamDriver.InSteamMode = this.Config_Trans_inSteamCode();
      }
    }

    /// <summary>
    /// The component radios all share panel_ControlComponent, so selecting one unchecks the
    /// previous one and only the new one re-encodes InSteamMode.
    /// </summary>
    private void radioButton_TouchpadTouch_CheckedChanged(object sender, EventArgs e)
    {
      if (this.radioButton_TouchpadTouch.Checked)
      {
        this.insteam_controlcomponent = InSteamDriver.ControlComponent.TouchpadTouch;
        InSteamDriver.InSteamMode = this.Config_Trans_inSteamCode();
      }
    }

    private void radioButton_TouchpadPress_CheckedChanged(object sender, EventArgs e)
    {
      if (this.radioButton_TouchpadPress.Checked)
      {
        this.insteam_controlcomponent = InSteamDriver.ControlComponent.TouchpadPress;
        InSteamDriver.InSteamMode = this.Config_Trans_inSteamCode();
      }
    }

    private void radioButton_Joystick_MR_CheckedChanged(object sender, EventArgs e)
    {
      if (this.radioButton_Joystick_MR.Checked)
      {
        this.insteam_controlcomponent = InSteamDriver.ControlComponent.Joystick_MR;
        InSteamDriver.InSteamMode = this.Config_Trans_inSteamCode();
      }
    }

    private void radioButton_Joystick_OC_Touch_CheckedChanged(object sender, EventArgs e)
    {
      if (this.radioButton_Joystick_OC_Touch.Checked)
      {
        this.insteam_controlcomponent = InSteamDriver.ControlComponent.Joystick_OC_Touch;
        InSteamDriver.InSteamMode = this.Config_Trans_inSteamCode();
      }
    }

    private void radioButton_Joystick_OC_Click_CheckedChanged(object sender, EventArgs e)
    {
      if (this.radioButton_Joystick_OC_Click.Checked)
      {
        this.insteam_controlcomponent = InSteamDriver.ControlComponent.Joystick_OC_Click;
        InSteamDriver.InSteamMode = this.Config_Trans_inSteamCode();
      }
    }

    private void radioButton_Thumbstick_Index_Touch_CheckedChanged(object sender, EventArgs e)
    {
      if (this.radioButton_Thumbstick_Index_Touch.Checked)
      {
        this.insteam_controlcomponent = InSteamDriver.ControlComponent.Thumbstick_Index_Touch;
        InSteamDriver.InSteamMode = this.Config_Trans_inSteamCode();
      }
    }

    private void radioButton_Thumbstick_Index_Click_CheckedChanged(object sender, EventArgs e)
    {
      if (this.radioButton_Thumbstick_Index_Click.Checked)
      {
        this.insteam_controlcomponent = InSteamDriver.ControlComponent.Thumbstick_Index_Click;
        InSteamDriver.InSteamMode = this.Config_Trans_inSteamCode();
      }
    }

    private void radioButton_Trigger_CheckedChanged(object sender, EventArgs e)
    {
      if (this.radioButton_Trigger.Checked)
      {
        this.insteam_controlcomponent = InSteamDriver.ControlComponent.Trigger;
        InSteamDriver.InSteamMode = this.Config_Trans_inSteamCode();
      }
    }

    private void radioButton_Grip_CheckedChanged(object sender, EventArgs e)
    {
      if (this.radioButton_Grip.Checked)
      {
        this.insteam_controlcomponent = InSteamDriver.ControlComponent.Grip;
        InSteamDriver.InSteamMode = this.Config_Trans_inSteamCode();
      }
    }

    private void radioButton_Invalid_CheckedChanged(object sender, EventArgs e)
    {
      if (this.radioButton_Invalid.Checked)
      {
        this.insteam_controlcomponent = InSteamDriver.ControlComponent.Invalid;
        InSteamDriver.InSteamMode = this.Config_Trans_inSteamCode();
      }
    }

    /// <summary>
    /// The Keyboard mode stores no settings of its own here. Its bindings are changed through the
    /// key buttons, which work only while this panel is enabled.
    /// </summary>
    private void radioButton_keyboard_CheckedChanged(object sender, EventArgs e)
    {
      if (this.radioButton_keyboard.Checked)
      {
        this.radioButton_keyboard.ForeColor = ComUtility.RENRITRO_COLOR;
        this.panel_keyboard.Enabled = true;
        Runtime.GameMode.Mode = Runtime.GameMode.Mode_Type.Keyboard;
      }
      else
      {
        this.radioButton_keyboard.ForeColor = Color.White;
        this.panel_keyboard.Enabled = false;
      }
    }

    /// <summary>
    /// Opens a modal key capture for the Up slot and refreshes the caption only on OK. Any other
    /// result leaves the old caption, and KeyboardDriver's key is then read again only on the next
    /// OK.
    /// </summary>
    private void button_Forward_Click(object sender, EventArgs e)
    {
      if (new KeyboardRead_Form(KeyboardDriver.KEYS_TYPE.keys_Up).ShowDialog() == DialogResult.OK)
      {
        this.button_Forward.Text = KeyboardDriver.Keys_Name_Abridge(KeyboardDriver.virtual_keys.keys_Up) + "(" + ((int)KeyboardDriver.virtual_keys.keys_Up).ToString() + ")";
      }
    }

    private void button_Backward_Click(object sender, EventArgs e)
    {
      if (new KeyboardRead_Form(KeyboardDriver.KEYS_TYPE.keys_Down).ShowDialog() == DialogResult.OK)
      {
        this.button_Backward.Text = KeyboardDriver.Keys_Name_Abridge(KeyboardDriver.virtual_keys.keys_Down) + "(" + ((int)KeyboardDriver.virtual_keys.keys_Down).ToString() + ")";
      }
    }

    private void button_Left_Click(object sender, EventArgs e)
    {
      if (new KeyboardRead_Form(KeyboardDriver.KEYS_TYPE.keys_Left).ShowDialog() == DialogResult.OK)
      {
        this.button_Left.Text = KeyboardDriver.Keys_Name_Abridge(KeyboardDriver.virtual_keys.keys_Left) + "(" + ((int)KeyboardDriver.virtual_keys.keys_Left).ToString() + ")";
      }
    }

    private void button_Right_Click(object sender, EventArgs e)
    {
      if (new KeyboardRead_Form(KeyboardDriver.KEYS_TYPE.keys_Right).ShowDialog() == DialogResult.OK)
      {
        this.button_Right.Text = KeyboardDriver.Keys_Name_Abridge(KeyboardDriver.virtual_keys.keys_Right) + "(" + ((int)KeyboardDriver.virtual_keys.keys_Right).ToString() + ")";
      }
    }

    /// <summary>
    /// A new XinputDriver is created only when the stored mode actually changes to Xinput.
    /// Re-checking while Mode is already Xinput, as Load_Game_Mode does, keeps the existing
    /// MainForm.xinput. The ref flag reports whether the driver started, and the red label shows or
    /// clears the message to match.
    /// </summary>
    private void radioButton_xinput_CheckedChanged(object sender, EventArgs e)
    {
      if (this.radioButton_xinput.Checked)
      {
        this.radioButton_xinput.ForeColor = ComUtility.RENRITRO_COLOR;
        this.panel_xinput.Enabled = true;
        if (Runtime.GameMode.Mode != Runtime.GameMode.Mode_Type.Xinput)
        {
          Runtime.GameMode.Mode = Runtime.GameMode.Mode_Type.Xinput;
          bool Xinput_Enable = false;
          MainForm.xinput = new XinputDriver(ref Xinput_Enable);
          if (!Xinput_Enable)
          {
            this.label_xinput_error.Text = "Xinput driver lost, Unable to Initialize.";
          }
          else
          {
            this.label_xinput_error.Text = "";
          }
          // Connects in the mode shown by the radios. If a Mode 2 connection is refused, the radio
          // is moved to Mode 1, which fires the Mode 1 handler so the UI and the connection agree.
          if (this.radioButton_xinput_mode1.Checked)
          {
            MainForm.xinput.XboxControllerConnect(1);
          }
          else if (!MainForm.xinput.XboxControllerConnect(2))
          {
            this.radioButton_xinput_mode1.Checked = true;
          }
        }
      }
      else
      {
        this.radioButton_xinput.ForeColor = Color.White;
        this.panel_xinput.Enabled = false;
      }
    }

    /// <summary>
    /// Reconnects only when the driver is not already in mode 1, so the automatic fallback check
    /// from other handlers does not open a second mode-1 connection.
    /// </summary>
    private void radioButton_xinput_mode1_CheckedChanged(object sender, EventArgs e)
    {
      if (this.radioButton_xinput_mode1.Checked && XinputDriver.ControllerMode != 1)
      {
        MainForm.xinput.XboxControllerConnect(1);
      }
    }

    /// <summary>
    /// Tries a mode 2 connection only when the mode differs. On refusal it reconnects in mode 1 and
    /// moves the radio back, and the Mode 1 handler then skips its own connect once ControllerMode
    /// is 1.
    /// </summary>
    private void radioButton_xinput_mode2_CheckedChanged(object sender, EventArgs e)
    {
      if (this.radioButton_xinput_mode2.Checked && XinputDriver.ControllerMode != 2 && !MainForm.xinput.XboxControllerConnect(2))
      {
        MainForm.xinput.XboxControllerConnect(1);
        this.radioButton_xinput_mode1.Checked = true;
      }
    }

    /// <summary>
    /// Releases the designer component container if one exists, then lets Form dispose the child
    /// controls.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && this.components != null)
      {
        this.components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Designer layout. Four 258x312 panels sit side by side at x 6, 270, 534 and 798, each under
    /// its mode radio. Every default Checked value is assigned before that radio's CheckedChanged
    /// handler is attached, so building the form runs no handler and writes no runtime state. Only
    /// the SDK panel starts enabled, matching its checked radio. Each InSteam sub-panel is its own
    /// exclusive radio group.
    /// </summary>
    private void InitializeComponent()
    {
      this.panel_renritro_sdk = new System.Windows.Forms.Panel();
      this.radioButton_renritro_sdk_industry = new System.Windows.Forms.RadioButton();
      this.radioButton_renritro_sdk_game = new System.Windows.Forms.RadioButton();
      this.panel_insteam = new System.Windows.Forms.Panel();
      this.panel_ControlComponent = new System.Windows.Forms.Panel();
      this.radioButton_Invalid = new System.Windows.Forms.RadioButton();
      this.radioButton_Thumbstick_Index_Touch = new System.Windows.Forms.RadioButton();
      this.radioButton_Thumbstick_Index_Click = new System.Windows.Forms.RadioButton();
      this.radioButton_Joystick_OC_Click = new System.Windows.Forms.RadioButton();
      this.radioButton_Joystick_OC_Touch = new System.Windows.Forms.RadioButton();
      this.radioButton_Joystick_MR = new System.Windows.Forms.RadioButton();
      this.radioButton_Grip = new System.Windows.Forms.RadioButton();
      this.radioButton_Trigger = new System.Windows.Forms.RadioButton();
      this.radioButton_TouchpadPress = new System.Windows.Forms.RadioButton();
      this.radioButton_TouchpadTouch = new System.Windows.Forms.RadioButton();
      this.panel_Direction = new System.Windows.Forms.Panel();
      this.radioButton_Direction_HMD_Body = new System.Windows.Forms.RadioButton();
      this.radioButton_Direction_Controller = new System.Windows.Forms.RadioButton();
      this.radioButton_Direction_HMD = new System.Windows.Forms.RadioButton();
      this.panel_Linear = new System.Windows.Forms.Panel();
      this.radioButton_Linear_No = new System.Windows.Forms.RadioButton();
      this.radioButton_Linear_Yes = new System.Windows.Forms.RadioButton();
      this.panel_LeftRight = new System.Windows.Forms.Panel();
      this.radioButton_Right = new System.Windows.Forms.RadioButton();
      this.radioButton_Left = new System.Windows.Forms.RadioButton();
      this.panel_keyboard = new System.Windows.Forms.Panel();
      this.button_Right = new System.Windows.Forms.Button();
      this.label_Right = new System.Windows.Forms.Label();
      this.button_Left = new System.Windows.Forms.Button();
      this.label_Left = new System.Windows.Forms.Label();
      this.label_Lateral = new System.Windows.Forms.Label();
      this.button_Backward = new System.Windows.Forms.Button();
      this.label_Backward = new System.Windows.Forms.Label();
      this.button_Forward = new System.Windows.Forms.Button();
      this.label_Forward = new System.Windows.Forms.Label();
      this.panel_xinput = new System.Windows.Forms.Panel();
      this.label_xinput_error = new System.Windows.Forms.Label();
      this.radioButton_xinput_mode2 = new System.Windows.Forms.RadioButton();
      this.radioButton_xinput_mode1 = new System.Windows.Forms.RadioButton();
      this.radioButton_renritro_sdk = new System.Windows.Forms.RadioButton();
      this.radioButton_insteam = new System.Windows.Forms.RadioButton();
      this.radioButton_keyboard = new System.Windows.Forms.RadioButton();
      this.radioButton_xinput = new System.Windows.Forms.RadioButton();
      this.panel_renritro_sdk.SuspendLayout();
      this.panel_insteam.SuspendLayout();
      this.panel_ControlComponent.SuspendLayout();
      this.panel_Direction.SuspendLayout();
      this.panel_Linear.SuspendLayout();
      this.panel_LeftRight.SuspendLayout();
      this.panel_keyboard.SuspendLayout();
      this.panel_xinput.SuspendLayout();
      base.SuspendLayout();
      this.panel_renritro_sdk.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.panel_renritro_sdk.Controls.Add(this.radioButton_renritro_sdk_industry);
      this.panel_renritro_sdk.Controls.Add(this.radioButton_renritro_sdk_game);
      this.panel_renritro_sdk.Location = new System.Drawing.Point(6, 40);
      this.panel_renritro_sdk.Name = "panel_renritro_sdk";
      this.panel_renritro_sdk.Size = new System.Drawing.Size(258, 312);
      this.panel_renritro_sdk.TabIndex = 0;
      this.radioButton_renritro_sdk_industry.AutoSize = true;
      this.radioButton_renritro_sdk_industry.Font = new System.Drawing.Font("微软雅黑", 9f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 134);
      this.radioButton_renritro_sdk_industry.ForeColor = System.Drawing.Color.White;
      this.radioButton_renritro_sdk_industry.Location = new System.Drawing.Point(5, 30);
      this.radioButton_renritro_sdk_industry.Name = "radioButton_renritro_sdk_industry";
      this.radioButton_renritro_sdk_industry.Size = new System.Drawing.Size(116, 21);
      this.radioButton_renritro_sdk_industry.TabIndex = 6;
      this.radioButton_renritro_sdk_industry.Text = "Industry Mode";
      this.radioButton_renritro_sdk_industry.UseVisualStyleBackColor = true;
      this.radioButton_renritro_sdk_industry.CheckedChanged += new System.EventHandler(radioButton_renritro_sdk_industry_CheckedChanged);
      this.radioButton_renritro_sdk_game.AutoSize = true;
      this.radioButton_renritro_sdk_game.Checked = true;
      this.radioButton_renritro_sdk_game.Font = new System.Drawing.Font("微软雅黑", 9f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 134);
      this.radioButton_renritro_sdk_game.ForeColor = System.Drawing.Color.White;
      this.radioButton_renritro_sdk_game.Location = new System.Drawing.Point(5, 3);
      this.radioButton_renritro_sdk_game.Name = "radioButton_renritro_sdk_game";
      this.radioButton_renritro_sdk_game.Size = new System.Drawing.Size(100, 21);
      this.radioButton_renritro_sdk_game.TabIndex = 5;
      this.radioButton_renritro_sdk_game.TabStop = true;
      this.radioButton_renritro_sdk_game.Text = "Game Mode";
      this.radioButton_renritro_sdk_game.UseVisualStyleBackColor = true;
      this.radioButton_renritro_sdk_game.CheckedChanged += new System.EventHandler(radioButton_renritro_sdk_game_CheckedChanged);
      this.panel_insteam.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.panel_insteam.Controls.Add(this.panel_ControlComponent);
      this.panel_insteam.Controls.Add(this.panel_Direction);
      this.panel_insteam.Controls.Add(this.panel_Linear);
      this.panel_insteam.Controls.Add(this.panel_LeftRight);
      this.panel_insteam.Enabled = false;
      this.panel_insteam.Location = new System.Drawing.Point(270, 40);
      this.panel_insteam.Name = "panel_insteam";
      this.panel_insteam.Size = new System.Drawing.Size(258, 312);
      this.panel_insteam.TabIndex = 1;
      this.panel_ControlComponent.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.panel_ControlComponent.Controls.Add(this.radioButton_Invalid);
      this.panel_ControlComponent.Controls.Add(this.radioButton_Thumbstick_Index_Touch);
      this.panel_ControlComponent.Controls.Add(this.radioButton_Thumbstick_Index_Click);
      this.panel_ControlComponent.Controls.Add(this.radioButton_Joystick_OC_Click);
      this.panel_ControlComponent.Controls.Add(this.radioButton_Joystick_OC_Touch);
      this.panel_ControlComponent.Controls.Add(this.radioButton_Joystick_MR);
      this.panel_ControlComponent.Controls.Add(this.radioButton_Grip);
      this.panel_ControlComponent.Controls.Add(this.radioButton_Trigger);
      this.panel_ControlComponent.Controls.Add(this.radioButton_TouchpadPress);
      this.panel_ControlComponent.Controls.Add(this.radioButton_TouchpadTouch);
      this.panel_ControlComponent.ForeColor = System.Drawing.Color.White;
      this.panel_ControlComponent.Location = new System.Drawing.Point(3, 111);
      this.panel_ControlComponent.Name = "panel_ControlComponent";
      this.panel_ControlComponent.Size = new System.Drawing.Size(250, 196);
      this.panel_ControlComponent.TabIndex = 19;
      this.radioButton_Invalid.AutoSize = true;
      this.radioButton_Invalid.Checked = true;
      this.radioButton_Invalid.ForeColor = System.Drawing.Color.White;
      this.radioButton_Invalid.Location = new System.Drawing.Point(135, 165);
      this.radioButton_Invalid.Name = "radioButton_Invalid";
      this.radioButton_Invalid.Size = new System.Drawing.Size(64, 21);
      this.radioButton_Invalid.TabIndex = 15;
      this.radioButton_Invalid.TabStop = true;
      this.radioButton_Invalid.Text = "Invalid";
      this.radioButton_Invalid.UseVisualStyleBackColor = true;
      this.radioButton_Invalid.CheckedChanged += new System.EventHandler(radioButton_Invalid_CheckedChanged);
      this.radioButton_Thumbstick_Index_Touch.AutoSize = true;
      this.radioButton_Thumbstick_Index_Touch.ForeColor = System.Drawing.Color.White;
      this.radioButton_Thumbstick_Index_Touch.Location = new System.Drawing.Point(3, 111);
      this.radioButton_Thumbstick_Index_Touch.Name = "radioButton_Thumbstick_Index_Touch";
      this.radioButton_Thumbstick_Index_Touch.Size = new System.Drawing.Size(171, 21);
      this.radioButton_Thumbstick_Index_Touch.TabIndex = 10;
      this.radioButton_Thumbstick_Index_Touch.Text = "ThumbstickTouch [Index]";
      this.radioButton_Thumbstick_Index_Touch.UseVisualStyleBackColor = true;
      this.radioButton_Thumbstick_Index_Touch.CheckedChanged += new System.EventHandler(radioButton_Thumbstick_Index_Touch_CheckedChanged);
      this.radioButton_Thumbstick_Index_Click.AutoSize = true;
      this.radioButton_Thumbstick_Index_Click.ForeColor = System.Drawing.Color.White;
      this.radioButton_Thumbstick_Index_Click.Location = new System.Drawing.Point(3, 138);
      this.radioButton_Thumbstick_Index_Click.Name = "radioButton_Thumbstick_Index_Click";
      this.radioButton_Thumbstick_Index_Click.Size = new System.Drawing.Size(163, 21);
      this.radioButton_Thumbstick_Index_Click.TabIndex = 11;
      this.radioButton_Thumbstick_Index_Click.Text = "ThumbstickClick [Index]";
      this.radioButton_Thumbstick_Index_Click.UseVisualStyleBackColor = true;
      this.radioButton_Thumbstick_Index_Click.CheckedChanged += new System.EventHandler(radioButton_Thumbstick_Index_Click_CheckedChanged);
      this.radioButton_Joystick_OC_Click.AutoSize = true;
      this.radioButton_Joystick_OC_Click.ForeColor = System.Drawing.Color.White;
      this.radioButton_Joystick_OC_Click.Location = new System.Drawing.Point(3, 84);
      this.radioButton_Joystick_OC_Click.Name = "radioButton_Joystick_OC_Click";
      this.radioButton_Joystick_OC_Click.Size = new System.Drawing.Size(199, 21);
      this.radioButton_Joystick_OC_Click.TabIndex = 14;
      this.radioButton_Joystick_OC_Click.Text = "JoystickClick [Oculus|Cosmos]";
      this.radioButton_Joystick_OC_Click.UseVisualStyleBackColor = true;
      this.radioButton_Joystick_OC_Click.CheckedChanged += new System.EventHandler(radioButton_Joystick_OC_Click_CheckedChanged);
      this.radioButton_Joystick_OC_Touch.AutoSize = true;
      this.radioButton_Joystick_OC_Touch.ForeColor = System.Drawing.Color.White;
      this.radioButton_Joystick_OC_Touch.Location = new System.Drawing.Point(3, 57);
      this.radioButton_Joystick_OC_Touch.Name = "radioButton_Joystick_OC_Touch";
      this.radioButton_Joystick_OC_Touch.Size = new System.Drawing.Size(207, 21);
      this.radioButton_Joystick_OC_Touch.TabIndex = 13;
      this.radioButton_Joystick_OC_Touch.Text = "JoystickTouch [Oculus|Cosmos]";
      this.radioButton_Joystick_OC_Touch.UseVisualStyleBackColor = true;
      this.radioButton_Joystick_OC_Touch.CheckedChanged += new System.EventHandler(radioButton_Joystick_OC_Touch_CheckedChanged);
      this.radioButton_Joystick_MR.AutoSize = true;
      this.radioButton_Joystick_MR.ForeColor = System.Drawing.Color.White;
      this.radioButton_Joystick_MR.Location = new System.Drawing.Point(3, 30);
      this.radioButton_Joystick_MR.Name = "radioButton_Joystick_MR";
      this.radioButton_Joystick_MR.Size = new System.Drawing.Size(103, 21);
      this.radioButton_Joystick_MR.TabIndex = 12;
      this.radioButton_Joystick_MR.Text = "Joystick [MR]";
      this.radioButton_Joystick_MR.UseVisualStyleBackColor = true;
      this.radioButton_Joystick_MR.CheckedChanged += new System.EventHandler(radioButton_Joystick_MR_CheckedChanged);
      this.radioButton_Grip.AutoSize = true;
      this.radioButton_Grip.ForeColor = System.Drawing.Color.White;
      this.radioButton_Grip.Location = new System.Drawing.Point(78, 165);
      this.radioButton_Grip.Name = "radioButton_Grip";
      this.radioButton_Grip.Size = new System.Drawing.Size(51, 21);
      this.radioButton_Grip.TabIndex = 7;
      this.radioButton_Grip.Text = "Grip";
      this.radioButton_Grip.UseVisualStyleBackColor = true;
      this.radioButton_Grip.CheckedChanged += new System.EventHandler(radioButton_Grip_CheckedChanged);
      this.radioButton_Trigger.AutoSize = true;
      this.radioButton_Trigger.ForeColor = System.Drawing.Color.White;
      this.radioButton_Trigger.Location = new System.Drawing.Point(3, 165);
      this.radioButton_Trigger.Name = "radioButton_Trigger";
      this.radioButton_Trigger.Size = new System.Drawing.Size(69, 21);
      this.radioButton_Trigger.TabIndex = 6;
      this.radioButton_Trigger.Text = "Trigger";
      this.radioButton_Trigger.UseVisualStyleBackColor = true;
      this.radioButton_Trigger.CheckedChanged += new System.EventHandler(radioButton_Trigger_CheckedChanged);
      this.radioButton_TouchpadPress.AutoSize = true;
      this.radioButton_TouchpadPress.ForeColor = System.Drawing.Color.White;
      this.radioButton_TouchpadPress.Location = new System.Drawing.Point(128, 3);
      this.radioButton_TouchpadPress.Name = "radioButton_TouchpadPress";
      this.radioButton_TouchpadPress.Size = new System.Drawing.Size(115, 21);
      this.radioButton_TouchpadPress.TabIndex = 1;
      this.radioButton_TouchpadPress.Text = "TouchpadPress";
      this.radioButton_TouchpadPress.UseVisualStyleBackColor = true;
      this.radioButton_TouchpadPress.CheckedChanged += new System.EventHandler(radioButton_TouchpadPress_CheckedChanged);
      this.radioButton_TouchpadTouch.AutoSize = true;
      this.radioButton_TouchpadTouch.ForeColor = System.Drawing.Color.White;
      this.radioButton_TouchpadTouch.Location = new System.Drawing.Point(3, 3);
      this.radioButton_TouchpadTouch.Name = "radioButton_TouchpadTouch";
      this.radioButton_TouchpadTouch.Size = new System.Drawing.Size(119, 21);
      this.radioButton_TouchpadTouch.TabIndex = 0;
      this.radioButton_TouchpadTouch.Text = "TouchpadTouch";
      this.radioButton_TouchpadTouch.UseVisualStyleBackColor = true;
      this.radioButton_TouchpadTouch.CheckedChanged += new System.EventHandler(radioButton_TouchpadTouch_CheckedChanged);
      this.panel_Direction.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.panel_Direction.Controls.Add(this.radioButton_Direction_HMD_Body);
      this.panel_Direction.Controls.Add(this.radioButton_Direction_Controller);
      this.panel_Direction.Controls.Add(this.radioButton_Direction_HMD);
      this.panel_Direction.ForeColor = System.Drawing.Color.White;
      this.panel_Direction.Location = new System.Drawing.Point(3, 75);
      this.panel_Direction.Name = "panel_Direction";
      this.panel_Direction.Size = new System.Drawing.Size(250, 30);
      this.panel_Direction.TabIndex = 18;
      this.radioButton_Direction_HMD_Body.AutoSize = true;
      this.radioButton_Direction_HMD_Body.ForeColor = System.Drawing.Color.White;
      this.radioButton_Direction_HMD_Body.Location = new System.Drawing.Point(127, 3);
      this.radioButton_Direction_HMD_Body.Name = "radioButton_Direction_HMD_Body";
      this.radioButton_Direction_HMD_Body.Size = new System.Drawing.Size(91, 21);
      this.radioButton_Direction_HMD_Body.TabIndex = 2;
      this.radioButton_Direction_HMD_Body.Text = "HMD-Body";
      this.radioButton_Direction_HMD_Body.UseVisualStyleBackColor = true;
      this.radioButton_Direction_HMD_Body.CheckedChanged += new System.EventHandler(radioButton_Direction_HMD_Body_CheckedChanged);
      this.radioButton_Direction_Controller.AutoSize = true;
      this.radioButton_Direction_Controller.ForeColor = System.Drawing.Color.White;
      this.radioButton_Direction_Controller.Location = new System.Drawing.Point(65, 3);
      this.radioButton_Direction_Controller.Name = "radioButton_Direction_Controller";
      this.radioButton_Direction_Controller.Size = new System.Drawing.Size(56, 21);
      this.radioButton_Direction_Controller.TabIndex = 1;
      this.radioButton_Direction_Controller.Text = "Body";
      this.radioButton_Direction_Controller.UseVisualStyleBackColor = true;
      this.radioButton_Direction_Controller.CheckedChanged += new System.EventHandler(radioButton_Direction_Controller_CheckedChanged);
      this.radioButton_Direction_HMD.AutoSize = true;
      this.radioButton_Direction_HMD.Checked = true;
      this.radioButton_Direction_HMD.ForeColor = System.Drawing.Color.White;
      this.radioButton_Direction_HMD.Location = new System.Drawing.Point(3, 3);
      this.radioButton_Direction_HMD.Name = "radioButton_Direction_HMD";
      this.radioButton_Direction_HMD.Size = new System.Drawing.Size(56, 21);
      this.radioButton_Direction_HMD.TabIndex = 0;
      this.radioButton_Direction_HMD.TabStop = true;
      this.radioButton_Direction_HMD.Text = "HMD";
      this.radioButton_Direction_HMD.UseVisualStyleBackColor = true;
      this.radioButton_Direction_HMD.CheckedChanged += new System.EventHandler(radioButton_Direction_HMD_CheckedChanged);
      this.panel_Linear.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.panel_Linear.Controls.Add(this.radioButton_Linear_No);
      this.panel_Linear.Controls.Add(this.radioButton_Linear_Yes);
      this.panel_Linear.ForeColor = System.Drawing.Color.White;
      this.panel_Linear.Location = new System.Drawing.Point(3, 39);
      this.panel_Linear.Name = "panel_Linear";
      this.panel_Linear.Size = new System.Drawing.Size(250, 30);
      this.panel_Linear.TabIndex = 17;
      this.radioButton_Linear_No.AutoSize = true;
      this.radioButton_Linear_No.ForeColor = System.Drawing.Color.White;
      this.radioButton_Linear_No.Location = new System.Drawing.Point(70, 3);
      this.radioButton_Linear_No.Name = "radioButton_Linear_No";
      this.radioButton_Linear_No.Size = new System.Drawing.Size(83, 21);
      this.radioButton_Linear_No.TabIndex = 1;
      this.radioButton_Linear_No.Text = "Nonlinear";
      this.radioButton_Linear_No.UseVisualStyleBackColor = true;
      this.radioButton_Linear_No.CheckedChanged += new System.EventHandler(radioButton_Linear_No_CheckedChanged);
      this.radioButton_Linear_Yes.AutoSize = true;
      this.radioButton_Linear_Yes.Checked = true;
      this.radioButton_Linear_Yes.ForeColor = System.Drawing.Color.White;
      this.radioButton_Linear_Yes.Location = new System.Drawing.Point(3, 3);
      this.radioButton_Linear_Yes.Name = "radioButton_Linear_Yes";
      this.radioButton_Linear_Yes.Size = new System.Drawing.Size(61, 21);
      this.radioButton_Linear_Yes.TabIndex = 0;
      this.radioButton_Linear_Yes.TabStop = true;
      this.radioButton_Linear_Yes.Text = "Linear";
      this.radioButton_Linear_Yes.UseVisualStyleBackColor = true;
      this.radioButton_Linear_Yes.CheckedChanged += new System.EventHandler(radioButton_Linear_Yes_CheckedChanged);
      this.panel_LeftRight.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.panel_LeftRight.Controls.Add(this.radioButton_Right);
      this.panel_LeftRight.Controls.Add(this.radioButton_Left);
      this.panel_LeftRight.ForeColor = System.Drawing.Color.White;
      this.panel_LeftRight.Location = new System.Drawing.Point(3, 3);
      this.panel_LeftRight.Name = "panel_LeftRight";
      this.panel_LeftRight.Size = new System.Drawing.Size(250, 30);
      this.panel_LeftRight.TabIndex = 16;
      this.radioButton_Right.AutoSize = true;
      this.radioButton_Right.ForeColor = System.Drawing.Color.White;
      this.radioButton_Right.Location = new System.Drawing.Point(91, 3);
      this.radioButton_Right.Name = "radioButton_Right";
      this.radioButton_Right.Size = new System.Drawing.Size(91, 21);
      this.radioButton_Right.TabIndex = 1;
      this.radioButton_Right.Text = "Right Hand";
      this.radioButton_Right.UseVisualStyleBackColor = true;
      this.radioButton_Right.CheckedChanged += new System.EventHandler(radioButton_Right_CheckedChanged);
      this.radioButton_Left.AutoSize = true;
      this.radioButton_Left.Checked = true;
      this.radioButton_Left.ForeColor = System.Drawing.Color.White;
      this.radioButton_Left.Location = new System.Drawing.Point(3, 3);
      this.radioButton_Left.Name = "radioButton_Left";
      this.radioButton_Left.Size = new System.Drawing.Size(82, 21);
      this.radioButton_Left.TabIndex = 0;
      this.radioButton_Left.TabStop = true;
      this.radioButton_Left.Text = "Left Hand";
      this.radioButton_Left.UseVisualStyleBackColor = true;
      this.radioButton_Left.CheckedChanged += new System.EventHandler(radioButton_Left_CheckedChanged);
      this.panel_keyboard.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.panel_keyboard.Controls.Add(this.button_Right);
      this.panel_keyboard.Controls.Add(this.label_Right);
      this.panel_keyboard.Controls.Add(this.button_Left);
      this.panel_keyboard.Controls.Add(this.label_Left);
      this.panel_keyboard.Controls.Add(this.label_Lateral);
      this.panel_keyboard.Controls.Add(this.button_Backward);
      this.panel_keyboard.Controls.Add(this.label_Backward);
      this.panel_keyboard.Controls.Add(this.button_Forward);
      this.panel_keyboard.Controls.Add(this.label_Forward);
      this.panel_keyboard.Enabled = false;
      this.panel_keyboard.Location = new System.Drawing.Point(534, 40);
      this.panel_keyboard.Name = "panel_keyboard";
      this.panel_keyboard.Size = new System.Drawing.Size(258, 312);
      this.panel_keyboard.TabIndex = 2;
      this.button_Right.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.button_Right.ForeColor = System.Drawing.Color.White;
      this.button_Right.Location = new System.Drawing.Point(125, 127);
      this.button_Right.Name = "button_Right";
      this.button_Right.Size = new System.Drawing.Size(128, 25);
      this.button_Right.TabIndex = 17;
      this.button_Right.UseVisualStyleBackColor = true;
      this.button_Right.Click += new System.EventHandler(button_Right_Click);
      this.label_Right.AutoSize = true;
      this.label_Right.Font = new System.Drawing.Font("微软雅黑", 9f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 134);
      this.label_Right.ForeColor = System.Drawing.Color.White;
      this.label_Right.Location = new System.Drawing.Point(3, 131);
      this.label_Right.Name = "label_Right";
      this.label_Right.Size = new System.Drawing.Size(41, 17);
      this.label_Right.TabIndex = 16;
      this.label_Right.Text = "Right";
      this.button_Left.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.button_Left.ForeColor = System.Drawing.Color.White;
      this.button_Left.Location = new System.Drawing.Point(125, 96);
      this.button_Left.Name = "button_Left";
      this.button_Left.Size = new System.Drawing.Size(128, 25);
      this.button_Left.TabIndex = 15;
      this.button_Left.UseVisualStyleBackColor = true;
      this.button_Left.Click += new System.EventHandler(button_Left_Click);
      this.label_Left.AutoSize = true;
      this.label_Left.Font = new System.Drawing.Font("微软雅黑", 9f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 134);
      this.label_Left.ForeColor = System.Drawing.Color.White;
      this.label_Left.Location = new System.Drawing.Point(3, 100);
      this.label_Left.Name = "label_Left";
      this.label_Left.Size = new System.Drawing.Size(32, 17);
      this.label_Left.TabIndex = 14;
      this.label_Left.Text = "Left";
      this.label_Lateral.AutoSize = true;
      this.label_Lateral.Font = new System.Drawing.Font("微软雅黑", 9f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 134);
      this.label_Lateral.ForeColor = System.Drawing.Color.White;
      this.label_Lateral.Location = new System.Drawing.Point(3, 69);
      this.label_Lateral.Name = "label_Lateral";
      this.label_Lateral.Size = new System.Drawing.Size(50, 17);
      this.label_Lateral.TabIndex = 12;
      this.label_Lateral.Text = "Lateral";
      this.button_Backward.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.button_Backward.ForeColor = System.Drawing.Color.White;
      this.button_Backward.Location = new System.Drawing.Point(125, 34);
      this.button_Backward.Name = "button_Backward";
      this.button_Backward.Size = new System.Drawing.Size(128, 25);
      this.button_Backward.TabIndex = 11;
      this.button_Backward.UseVisualStyleBackColor = true;
      this.button_Backward.Click += new System.EventHandler(button_Backward_Click);
      this.label_Backward.AutoSize = true;
      this.label_Backward.Font = new System.Drawing.Font("微软雅黑", 9f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 134);
      this.label_Backward.ForeColor = System.Drawing.Color.White;
      this.label_Backward.Location = new System.Drawing.Point(3, 38);
      this.label_Backward.Name = "label_Backward";
      this.label_Backward.Size = new System.Drawing.Size(66, 17);
      this.label_Backward.TabIndex = 10;
      this.label_Backward.Text = "Backward";
      this.button_Forward.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.button_Forward.ForeColor = System.Drawing.Color.White;
      this.button_Forward.Location = new System.Drawing.Point(125, 3);
      this.button_Forward.Name = "button_Forward";
      this.button_Forward.Size = new System.Drawing.Size(128, 25);
      this.button_Forward.TabIndex = 9;
      this.button_Forward.UseVisualStyleBackColor = true;
      this.button_Forward.Click += new System.EventHandler(button_Forward_Click);
      this.label_Forward.AutoSize = true;
      this.label_Forward.Font = new System.Drawing.Font("微软雅黑", 9f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 134);
      this.label_Forward.ForeColor = System.Drawing.Color.White;
      this.label_Forward.Location = new System.Drawing.Point(3, 7);
      this.label_Forward.Name = "label_Forward";
      this.label_Forward.Size = new System.Drawing.Size(58, 17);
      this.label_Forward.TabIndex = 8;
      this.label_Forward.Text = "Forward";
      this.panel_xinput.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.panel_xinput.Controls.Add(this.label_xinput_error);
      this.panel_xinput.Controls.Add(this.radioButton_xinput_mode2);
      this.panel_xinput.Controls.Add(this.radioButton_xinput_mode1);
      this.panel_xinput.Enabled = false;
      this.panel_xinput.Location = new System.Drawing.Point(798, 40);
      this.panel_xinput.Name = "panel_xinput";
      this.panel_xinput.Size = new System.Drawing.Size(258, 312);
      this.panel_xinput.TabIndex = 3;
      this.label_xinput_error.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.label_xinput_error.Font = new System.Drawing.Font("微软雅黑", 9f);
      this.label_xinput_error.ForeColor = System.Drawing.Color.Red;
      this.label_xinput_error.Location = new System.Drawing.Point(3, 223);
      this.label_xinput_error.Name = "label_xinput_error";
      this.label_xinput_error.Size = new System.Drawing.Size(248, 84);
      this.label_xinput_error.TabIndex = 17;
      this.radioButton_xinput_mode2.AutoSize = true;
      this.radioButton_xinput_mode2.Font = new System.Drawing.Font("微软雅黑", 9f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 134);
      this.radioButton_xinput_mode2.ForeColor = System.Drawing.Color.White;
      this.radioButton_xinput_mode2.Location = new System.Drawing.Point(3, 30);
      this.radioButton_xinput_mode2.Name = "radioButton_xinput_mode2";
      this.radioButton_xinput_mode2.Size = new System.Drawing.Size(72, 21);
      this.radioButton_xinput_mode2.TabIndex = 9;
      this.radioButton_xinput_mode2.Text = "Mode 2";
      this.radioButton_xinput_mode2.UseVisualStyleBackColor = true;
      this.radioButton_xinput_mode2.CheckedChanged += new System.EventHandler(radioButton_xinput_mode2_CheckedChanged);
      this.radioButton_xinput_mode1.AutoSize = true;
      this.radioButton_xinput_mode1.Checked = true;
      this.radioButton_xinput_mode1.Font = new System.Drawing.Font("微软雅黑", 9f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 134);
      this.radioButton_xinput_mode1.ForeColor = System.Drawing.Color.White;
      this.radioButton_xinput_mode1.Location = new System.Drawing.Point(3, 3);
      this.radioButton_xinput_mode1.Name = "radioButton_xinput_mode1";
      this.radioButton_xinput_mode1.Size = new System.Drawing.Size(72, 21);
      this.radioButton_xinput_mode1.TabIndex = 8;
      this.radioButton_xinput_mode1.TabStop = true;
      this.radioButton_xinput_mode1.Text = "Mode 1";
      this.radioButton_xinput_mode1.UseVisualStyleBackColor = true;
      this.radioButton_xinput_mode1.CheckedChanged += new System.EventHandler(radioButton_xinput_mode1_CheckedChanged);
      this.radioButton_renritro_sdk.AutoSize = true;
      this.radioButton_renritro_sdk.Checked = true;
      this.radioButton_renritro_sdk.Font = new System.Drawing.Font("微软雅黑", 9f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 134);
      this.radioButton_renritro_sdk.ForeColor = System.Drawing.Color.FromArgb(5, 195, 222);
      this.radioButton_renritro_sdk.Location = new System.Drawing.Point(6, 13);
      this.radioButton_renritro_sdk.Name = "radioButton_renritro_sdk";
      this.radioButton_renritro_sdk.Size = new System.Drawing.Size(80, 21);
      this.radioButton_renritro_sdk.TabIndex = 4;
      this.radioButton_renritro_sdk.TabStop = true;
      this.radioButton_renritro_sdk.Text = "RENRITRO SDK";
      this.radioButton_renritro_sdk.UseVisualStyleBackColor = true;
      this.radioButton_renritro_sdk.CheckedChanged += new System.EventHandler(radioButton_renritro_sdk_CheckedChanged);
      this.radioButton_insteam.AutoSize = true;
      this.radioButton_insteam.Font = new System.Drawing.Font("微软雅黑", 9f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 134);
      this.radioButton_insteam.ForeColor = System.Drawing.Color.White;
      this.radioButton_insteam.Location = new System.Drawing.Point(270, 13);
      this.radioButton_insteam.Name = "radioButton_insteam";
      this.radioButton_insteam.Size = new System.Drawing.Size(76, 21);
      this.radioButton_insteam.TabIndex = 5;
      this.radioButton_insteam.Text = "InSteam";
      this.radioButton_insteam.UseVisualStyleBackColor = true;
      this.radioButton_insteam.CheckedChanged += new System.EventHandler(radioButton_insteam_CheckedChanged);
      this.radioButton_keyboard.AutoSize = true;
      this.radioButton_keyboard.Font = new System.Drawing.Font("微软雅黑", 9f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 134);
      this.radioButton_keyboard.ForeColor = System.Drawing.Color.White;
      this.radioButton_keyboard.Location = new System.Drawing.Point(534, 13);
      this.radioButton_keyboard.Name = "radioButton_keyboard";
      this.radioButton_keyboard.Size = new System.Drawing.Size(84, 21);
      this.radioButton_keyboard.TabIndex = 6;
      this.radioButton_keyboard.Text = "Keyboard";
      this.radioButton_keyboard.UseVisualStyleBackColor = true;
      this.radioButton_keyboard.CheckedChanged += new System.EventHandler(radioButton_keyboard_CheckedChanged);
      this.radioButton_xinput.AutoSize = true;
      this.radioButton_xinput.Font = new System.Drawing.Font("微软雅黑", 9f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 134);
      this.radioButton_xinput.ForeColor = System.Drawing.Color.White;
      this.radioButton_xinput.Location = new System.Drawing.Point(798, 13);
      this.radioButton_xinput.Name = "radioButton_xinput";
      this.radioButton_xinput.Size = new System.Drawing.Size(67, 21);
      this.radioButton_xinput.TabIndex = 7;
      this.radioButton_xinput.Text = "Xinput";
      this.radioButton_xinput.UseVisualStyleBackColor = true;
      this.radioButton_xinput.CheckedChanged += new System.EventHandler(radioButton_xinput_CheckedChanged);
      base.AutoScaleDimensions = new System.Drawing.SizeF(7f, 17f);
      base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.Color.FromArgb(30, 30, 30);
      base.ClientSize = new System.Drawing.Size(1062, 364);
      base.Controls.Add(this.radioButton_xinput);
      base.Controls.Add(this.radioButton_keyboard);
      base.Controls.Add(this.radioButton_insteam);
      base.Controls.Add(this.radioButton_renritro_sdk);
      base.Controls.Add(this.panel_xinput);
      base.Controls.Add(this.panel_keyboard);
      base.Controls.Add(this.panel_insteam);
      base.Controls.Add(this.panel_renritro_sdk);
      base.Font = new System.Drawing.Font("微软雅黑", 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
      base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
      base.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
      base.MaximizeBox = false;
      base.MinimizeBox = false;
      base.Name = "GameMode_Form";
      base.ShowIcon = false;
      base.ShowInTaskbar = false;
      base.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "🎮";
      this.panel_renritro_sdk.ResumeLayout(false);
      this.panel_renritro_sdk.PerformLayout();
      this.panel_insteam.ResumeLayout(false);
      this.panel_ControlComponent.ResumeLayout(false);
      this.panel_ControlComponent.PerformLayout();
      this.panel_Direction.ResumeLayout(false);
      this.panel_Direction.PerformLayout();
      this.panel_Linear.ResumeLayout(false);
      this.panel_Linear.PerformLayout();
      this.panel_LeftRight.ResumeLayout(false);
      this.panel_LeftRight.PerformLayout();
      this.panel_keyboard.ResumeLayout(false);
      this.panel_keyboard.PerformLayout();
      this.panel_xinput.ResumeLayout(false);
      this.panel_xinput.PerformLayout();
      base.ResumeLayout(false);
      base.PerformLayout();
    }
  }
}
