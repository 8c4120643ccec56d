/*
 * A WinForms setup window, placed just left of the main window, that chooses which
 * capacitive-sensor board the program talks to and how it talks to it. Each tab change writes
 * shared static state on Form1 (device type, board type, custom slave address), sets the PICkitS
 * supply voltage and signals m_look_for_sensor so the search thread looks for the new device. On
 * the three-board tabs, clicking a board picture lights it and records its index, so a later tab
 * change can restore that choice. Setup_Load stores four delegates in static fields so code on
 * other threads can reach this form; each target method marshals itself onto the UI thread. The
 * custom USB tab turns hex sensor IDs typed in a masked box into bytes, which go to firmware, a
 * preference file, or both.
 */
using System;
using System.Windows.Forms;
using Dundas.Charting.WinControl;
using System.Threading;
using Dundas.Gauges.WinControl;
using System.Drawing;
using System.Globalization;

namespace CapSensor
{
    public partial class Setup : Form
    {
        /// <summary>
        /// Index of the board last lit on the demo tab: Light_Circle, Light_Keypad and Light_Slider
        /// set 0, 1 and 2, and tab 0 casts it straight to BOARD_TYPE and gauge_indexes. It starts
        /// at 1 because Setup_Load lights the keypad.
        /// </summary>
        private int m_last_demo_board_index = 1;
        /// <summary>
        /// Index of the board last lit on the USB board tab (0 gamepad, 1 calculator, 2 slider).
        /// Tab 3 adds the AMAD_GAMEPAD enum value to it, so the starting 1, for the calculator
        /// Setup_Load lights, becomes AMAD_GAMEPAD + 1.
        /// </summary>
        private int m_last_amad_board_index = 1;

        // Gap in pixels between the Board window and the main window
        private const int WINDOW_GAP = 10;

        /// <summary>
        /// Set as the last step of Setup_Load. Until then, numericUpDown_Slave_Addr_ValueChanged
        /// skips its gauge reset, so loading the stored address at startup does not reset the
        /// gauges or restart polling.
        /// </summary>
        private bool m_form_has_loaded = false;
        /// <summary>
        /// Becomes true the first time the custom gauge tab is shown. Leaving another tab saves
        /// custom sensor names only if this is set and the board type is still CUSTOM, so names are
        /// never saved for a setup that was never displayed.
        /// </summary>
        private bool m_we_have_displayed_a_custom_setup = false;
        /// <summary>
        /// Same role as the flag above, for the USB custom tab and BOARD_TYPE.AMAD_CUSTOM.
        /// </summary>
        private bool m_we_have_displayed_a_custom_amad_setup = false;

        /// <summary>
        /// These four static delegates stay null until Setup_Load runs. After that, other threads
        /// can call into this form through them. Each one is bound to this instance, so they point
        /// at the most recently loaded Setup window.
        /// </summary>
        public static thread_Light_Correct_Demo_Board_Object m_thread_Light_Correct_Demo_Board_Object;
        public static thread_change_button_state m_thread_change_button_state;
        public static thread_clear_state_indicators m_thread_clear_state_indicators;
        public static thread_change_sensor_count m_thread_change_sensor_count;

        public Setup()
        {
            InitializeComponent();
        }

        private void Setup_Load(object sender, EventArgs e)
        {
            m_thread_Light_Correct_Demo_Board_Object = new thread_Light_Correct_Demo_Board_Object(Light_Correct_Demo_Board_Object);
            m_thread_change_button_state = new thread_change_button_state(change_button_state);
            m_thread_clear_state_indicators = new thread_clear_state_indicators(Clear_all_Indicators);
            m_thread_change_sensor_count = new thread_change_sensor_count(change_custom_sensor_count);
            
            // Manual start position is needed, or the form would ignore Location. The form's right
            // edge then ends WINDOW_GAP pixels left of the main window's left edge. For example,
            // with the main window at X = 500 and this form 300 wide, X becomes 500 - 310 = 190.
            StartPosition = FormStartPosition.Manual;
            Point loc = Form1.m_form_location;
            loc.X -= this.Width + WINDOW_GAP;
            Location = loc;

            // Meatball gauge set-up
            for (int i = 0; i < gaugeContainer4_Button.StateIndicators.Count; i++)
            {
                // Clears every designer-made indicator before the meatball indicator is added, so
                // the loop does not touch the new one.
                gaugeContainer4_Button.StateIndicators[i].Value = Communication.OFF;
            }

            // initialize the "Meatball" indicator
            StateIndicator meatball_indicator = gaugeContainer4_Button.StateIndicators.Add("Meatball");
            meatball_indicator.ValueSource = "Meatball";
            meatball_indicator.Image = gaugeContainer4_Button.NamedImages[0].Name;
            meatball_indicator.ImageTransColor = Color.Teal;
            meatball_indicator.Location.Y = 23;
            meatball_indicator.Location.X = 0;
            meatball_indicator.Size.Height = 75;
            meatball_indicator.Size.Width = 25;
            meatball_indicator.ZOrder = 0;

            for (int i = 0; i < gaugeContainer_Circular.StateIndicators.Count; i++)
            {
                gaugeContainer_Circular.StateIndicators[i].Value = Communication.OFF;
            }

            for (int i = 0; i < gaugeContainer_Keypad.StateIndicators.Count; i++)
            {
                gaugeContainer_Keypad.StateIndicators[i].Value = Communication.OFF;
            }

            for (int i = 0; i < gaugeContainer_IO_Slider.StateIndicators.Count; i++)
            {
                gaugeContainer_IO_Slider.StateIndicators[i].Value = Communication.OFF;
            }

            for (int i = 0; i < gaugeContainer_AMAD_Gamepad.StateIndicators.Count; i++)
            {
                gaugeContainer_AMAD_Gamepad.StateIndicators[i].Value = Communication.OFF;
            }

            for (int i = 0; i < gaugeContainer_AMAD_Calculator.StateIndicators.Count; i++)
            {
                gaugeContainer_AMAD_Calculator.StateIndicators[i].Value = Communication.OFF;
            }

            for (int i = 0; i < gaugeContainer_AMAD_Slider.StateIndicators.Count; i++)
            {
                gaugeContainer_AMAD_Slider.StateIndicators[i].Value = Communication.OFF;
            }

            // With the control box hidden, the user has no title-bar buttons to close or minimise
            // this window.
            ControlBox = false;
            // Lights the keypad and the calculator so the pictures match the starting indexes of 1
            // in m_last_demo_board_index and m_last_amad_board_index.
            Light_Keypad();
            Light_AMAD_Calculator();
            
            // This assignment fires numericUpDown_Slave_Addr_ValueChanged while m_form_has_loaded
            // is still false. An odd stored address is still rounded down there, because the odd
            // check runs before the loaded check.
            this.numericUpDown_Slave_Addr.Value = Form1.CUSTOM_SLAVE_ADDRESS;
            this.label_Sensors.Text = Form1.NUM_CUSTOM_SENSORS.ToString();
            // If this changes the box's state, checkBox_pksa_supply_power_CheckedChanged runs and
            // sends the matching supply command to PICkitS during load.
            this.checkBox_pksa_supply_power.Checked = Form1.m_pksa_should_power_the_device;
            // Starts the sensor ID box with a one-ID mask of two characters.
            this.set_masked_textbox_mask(1);

            m_form_has_loaded = true;
        }

        // Thread safe
        private void change_button_state(gauge_indexes p_gauge, int p_button, int p_state)
        {
            // Called from a non-UI thread, this re-posts itself with BeginInvoke and returns at
            // once, without waiting for the indicator to change. p_button is a direct index into
            // the chosen container's StateIndicators.
            if (this.InvokeRequired)
            {
                thread_change_button_state d = new thread_change_button_state(change_button_state);
                object[] temp = { p_gauge, p_button, p_state };
                this.BeginInvoke(d, temp);
                return;
          
            }

            // Gauges not listed here, such as the custom ones, fall through to default and change
            // nothing.
            switch (p_gauge)
            {
                case gauge_indexes.WHEEL:
                    gaugeContainer_Circular.StateIndicators[p_button].Value = p_state;
                    break;

                case gauge_indexes.KEYPAD:
                    gaugeContainer_Keypad.StateIndicators[p_button].Value = p_state;
                    break;

                case gauge_indexes.SLIDER:
                    gaugeContainer_IO_Slider.StateIndicators[p_button].Value = p_state;
                    break;

                case gauge_indexes.BUTTON4:
                    gaugeContainer4_Button.StateIndicators[p_button].Value = p_state;
                    break;

                case gauge_indexes.AMAD_GAMEPAD:
                    gaugeContainer_AMAD_Gamepad.StateIndicators[p_button].Value = p_state;
                    break;

                case gauge_indexes.AMAD_CALCULATOR:
                    gaugeContainer_AMAD_Calculator.StateIndicators[p_button].Value = p_state;
                    break;

                case gauge_indexes.AMAD_SLIDER:
                    gaugeContainer_AMAD_Slider.StateIndicators[p_button].Value = p_state;
                    break;

                default:
                    break;
            }
        }

        private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Sensor count shows "--" until change_custom_sensor_count reports a new count for the
            // new setup.
            label_Sensors.Text = "--";
            bool force_config_reset = false;

            // If Search thread is sleeping it will not detect the device change
            // so setting this bool allows it to look for the device again
            Form1.copy_current_settings_for_later_use();
            // Settings are copied first, then the sensor is marked attached so the search thread
            // will look for the device again. WaitOne waits up to 2000 ms for the search thread to
            // report it has stopped; its result is ignored, so the switch goes ahead even on
            // timeout.
            Form1.m_sensor_is_attached = true;
            Form1.m_search_thread_is_stopped.WaitOne(2000);
            
            switch (tabControl1.SelectedIndex)
            {
                case 0: // Wheel/CalWheel/Pad Demo board
                    // The demo board tabs always get 5 V from the PICkit Serial, whatever the
                    // supply checkbox says.
                    PICkitS.I2CM.Set_Source_Voltage(5.0F); // Make sure PK-S is supplying power on the demo boards
                    
                    // Coming from a USB tab forces a configuration reset, because the link changes
                    // from USB to the PKSA path.
                    if (Form1.m_device_type == "USB") force_config_reset = true;
                    Form1.m_device_type = "PKSA";
                    
                    // Save off custom gauges if ntecessary
                    if (m_we_have_displayed_a_custom_setup & Form1.m_board_type == Form1.BOARD_TYPE.CUSTOM)
                    {
                        // Custom names are saved here, before m_board_type is overwritten below,
                        // because the check depends on the board type still being CUSTOM.
                        Form1.m_save_custom_sensor_names();  // <-- Be sure it's done on the main thread!
                    }
                    else if (m_we_have_displayed_a_custom_amad_setup & Form1.m_board_type == Form1.BOARD_TYPE.AMAD_CUSTOM)
                    {
                        Form1.m_save_custom_amad_sensor_names();  // <-- Be sure it's done on the main thread!
                    }

                    // Restores the demo board picked last on this tab. The same index is cast to
                    // both enums, so their first three values must be wheel, keypad and slider in
                    // that order.
                    Form1.m_board_type = (Form1.BOARD_TYPE)m_last_demo_board_index;
                    // The nav display update runs asynchronously through the delegate's
                    // BeginInvoke. Its first argument is true only on the two custom tabs.
                    Form1.m_thread_change_nav_display.BeginInvoke(false, force_config_reset, null, null);
                    Form1.m_thread_Change_Gauges_To_Defined_Setting((gauge_indexes)m_last_demo_board_index);
                    break;

                case 1: // Meatball demo board
                    PICkitS.I2CM.Set_Source_Voltage(5.0F); // Make sure PK-S is supplying power on the demo boards

                    if (Form1.m_device_type == "USB") force_config_reset = true;
                    Form1.m_device_type = "PKSA";

                    // Save off custom gauges if ntecessary
                    if (m_we_have_displayed_a_custom_setup & Form1.m_board_type == Form1.BOARD_TYPE.CUSTOM)
                    {
                        Form1.m_save_custom_sensor_names();  // <-- Be sure it's done on the main thread!
                    }
                    else if (m_we_have_displayed_a_custom_amad_setup & Form1.m_board_type == Form1.BOARD_TYPE.AMAD_CUSTOM)
                    {
                        Form1.m_save_custom_amad_sensor_names();  // <-- Be sure it's done on the main thread!
                    }

                    // The meatball tab has one board, so its type is fixed rather than taken from
                    // a remembered index.
                    Form1.m_board_type = Form1.BOARD_TYPE.BUTTON_4;
                    Form1.m_thread_change_nav_display.BeginInvoke(false, force_config_reset, null, null);
                    Form1.m_thread_Change_Gauges_To_Defined_Setting(gauge_indexes.BUTTON4);
                    break;

                case 2:// Custom Gauges
                    // Only the custom tab follows the supply checkbox: 5 V from the PKSA when
                    // checked, otherwise the PKSA is told to use an external source.
                    if (Form1.m_pksa_should_power_the_device)
                    {
                        PICkitS.I2CM.Set_Source_Voltage(5.0F); // Make sure PK-S is supplying power on the demo boards
                    }
                    else
                    {
                        PICkitS.I2CM.Tell_PKSA_To_Use_External_Voltage_Source();
                    }

                    // Save off custom gauges if ntecessary
                    if (m_we_have_displayed_a_custom_amad_setup & Form1.m_board_type == Form1.BOARD_TYPE.AMAD_CUSTOM)
                    {
                        // Only USB custom names need saving here; this tab's own PKSA custom names
                        // are not saved when it is entered.
                        Form1.m_save_custom_amad_sensor_names();  // <-- Be sure it's done on the main thread!
                    }

                    if (Form1.m_device_type == "USB") force_config_reset = true;
                    Form1.m_device_type = "PKSA";
                    Form1.m_board_type = Form1.BOARD_TYPE.CUSTOM;
                    // The slave address comes from the spin box, which its ValueChanged handler
                    // keeps even.
                    Form1.CUSTOM_SLAVE_ADDRESS = (byte)numericUpDown_Slave_Addr.Value;
                    Form1.m_thread_change_nav_display.BeginInvoke(true, force_config_reset, null, null);
                    Form1.m_thread_Change_Gauges_To_Defined_Setting(gauge_indexes.CUSTOM);
                    // From now on, leaving for another tab will save the custom sensor names.
                    m_we_have_displayed_a_custom_setup = true;
                    break;

                case 3:// USB Demo boards
                    Form1.m_device_type = "USB";

                    // Save off custom gauges if ntecessary
                    if (m_we_have_displayed_a_custom_setup & Form1.m_board_type == Form1.BOARD_TYPE.CUSTOM)
                    {
                        Form1.m_save_custom_sensor_names();  // <-- Be sure it's done on the main thread!
                    }
                    else if (m_we_have_displayed_a_custom_amad_setup & Form1.m_board_type == Form1.BOARD_TYPE.AMAD_CUSTOM)
                    {
                        Form1.m_save_custom_amad_sensor_names();  // <-- Be sure it's done on the main thread!
                    }

                    // Maps the remembered USB board to absolute enum values. For example, index 2
                    // (slider) becomes AMAD_GAMEPAD + 2, which the code takes as AMAD_SLIDER.
                    Form1.m_board_type = (Form1.BOARD_TYPE)(m_last_amad_board_index + (int)Form1.BOARD_TYPE.AMAD_GAMEPAD);
                    // Both USB tabs always pass true for the configuration reset, whatever the
                    // previous device type was.
                    Form1.m_thread_change_nav_display.BeginInvoke(false, true, null, null);
                    Form1.m_thread_Change_Gauges_To_Defined_Setting((gauge_indexes)m_last_amad_board_index + (int)gauge_indexes.AMAD_GAMEPAD);
                    break;

                case 4:// AMAD Custom Gauges
                    Form1.m_device_type = "USB";

                    // Save off custom gauges if ntecessary
                    if (m_we_have_displayed_a_custom_setup & Form1.m_board_type == Form1.BOARD_TYPE.CUSTOM)
                    {
                        Form1.m_save_custom_sensor_names();  // <-- Be sure it's done on the main thread!
                    }

                    Form1.m_board_type = Form1.BOARD_TYPE.AMAD_CUSTOM;
                    Form1.m_thread_change_nav_display.BeginInvoke(true, true, null, null);
                    Form1.m_thread_Change_Gauges_To_Defined_Setting(gauge_indexes.AMAD_CUSTOM);
                    // From now on, leaving for a PKSA tab will save the USB custom sensor names.
                    m_we_have_displayed_a_custom_amad_setup = true;
                    break;

                default:
                    break;
            }

            // An open help window is reloaded, presumably so it matches the new tab.
            if (Form1.m_Help_is_displayed)
            {
                mTouchHelp.m_thread_load_help_file.BeginInvoke(null, null);
            }
            
            // The search thread is signalled only after device type, board type and gauges have
            // all been updated, so it searches with the new settings.
            Form1.m_look_for_sensor.Set();
        }

        private void change_custom_sensor_count(byte p_count)
        {
            // Uses synchronous Invoke, so the calling thread waits until the label has changed.
            if (this.InvokeRequired)
            {
                thread_change_sensor_count d = new thread_change_sensor_count(change_custom_sensor_count);
                object[] temp = { p_count };
                this.Invoke(d, temp);
                return;
            }

            // A count of zero shows "--", the same text used while a tab change is pending.
            if (p_count == 0)
            {
                label_Sensors.Text = "--";
                return;
            }

            label_Sensors.Text = p_count.ToString();
        }

        // Thread safe
        private void Light_Correct_Demo_Board_Object(int p_index)
        {
            // Synchronous Invoke: a background caller waits until the board is lit and the gauges
            // are switched.
            if (this.InvokeRequired)
            {
                thread_Light_Correct_Demo_Board_Object d = new thread_Light_Correct_Demo_Board_Object(Light_Correct_Demo_Board_Object);
                object[] temp = { p_index };
                this.Invoke(d, temp);
                return;
            }

            // Current settings are copied before m_board_type changes, so they are saved under the
            // board being left.
            Form1.copy_current_settings_for_later_use();

            // An index with no case here leaves m_board_type and the lighting unchanged, but the
            // gauges below are still switched to that index.
            switch (p_index)
            {
                case (int)gauge_indexes.WHEEL: // Circular
                    Form1.m_board_type = Form1.BOARD_TYPE.WHEEL;
                    Light_Circle();
                    break;

                case (int)gauge_indexes.KEYPAD: // Keypad
                    Light_Keypad();
                    Form1.m_board_type = Form1.BOARD_TYPE.KEYPAD;
                    break;

                case (int)gauge_indexes.SLIDER: // IO Slider
                    Form1.m_board_type = Form1.BOARD_TYPE.SLIDER;
                    Light_Slider();
                    break;

                case (int)gauge_indexes.AMAD_GAMEPAD: // AMAD Gamepad
                    Form1.m_board_type = Form1.BOARD_TYPE.AMAD_GAMEPAD;
                    Light_AMAD_Gamepad();
                    break;

                case (int)gauge_indexes.AMAD_CALCULATOR: // AMAD Calc
                    Form1.m_board_type = Form1.BOARD_TYPE.AMAD_CALCULATOR;
                    Light_AMAD_Calculator();
                    break;

                case (int)gauge_indexes.AMAD_SLIDER: // AMAD Slider
                    Form1.m_board_type = Form1.BOARD_TYPE.AMAD_SLIDER;
                    Light_AMAD_Slider();
                    break;
            }
            
            // If a sensor was attached, it is marked detached and the search thread is signalled,
            // so it reconnects using the new board type.
            Form1.m_thread_Change_Gauges_To_Defined_Setting((gauge_indexes)p_index);
            if (Form1.m_sensor_is_attached)
            {
                Form1.m_sensor_is_attached = false;
                Form1.m_look_for_sensor.Set();
            }
        }

        private void gaugeContainer_Circular_MouseDown(object sender, MouseEventArgs e)
        {
            Light_Correct_Demo_Board_Object((int)gauge_indexes.WHEEL);
        }

        private void gaugeContainer_Keypad_MouseDown(object sender, MouseEventArgs e)
        {
            Light_Correct_Demo_Board_Object((int)gauge_indexes.KEYPAD);
        }
        private void gaugeContainer_IO_Slider_MouseDown(object sender, MouseEventArgs e)
        {
            Light_Correct_Demo_Board_Object((int)gauge_indexes.SLIDER);
        }

        /// <summary>
        /// Indicators 0-7 are the wheel's sensor segments and are turned off; those from 8 up are
        /// turned on to highlight the picture. The other two demo pictures are dimmed, so only one
        /// board looks selected.
        /// </summary>
        private void Light_Circle()
        {
            m_last_demo_board_index = 0;
            for (int i = 0; i < 8; i++)
            {
                gaugeContainer_Circular.StateIndicators[i].Value = Communication.OFF;
            }

            for (int i = 8; i < gaugeContainer_Circular.StateIndicators.Count; i++)
            {
                gaugeContainer_Circular.StateIndicators[i].Value = Communication.ON;
            }
            
            // Invalidate forces a repaint so the new indicator values show at once.
            gaugeContainer_Circular.Invalidate();

            for (int i = 0; i < gaugeContainer_Keypad.StateIndicators.Count; i++)
            {
                gaugeContainer_Keypad.StateIndicators[i].Value = Communication.OFF;
            }
            
            gaugeContainer_Keypad.Invalidate();

            for (int i = 0; i < gaugeContainer_IO_Slider.StateIndicators.Count; i++)
            {
                gaugeContainer_IO_Slider.StateIndicators[i].Value = Communication.OFF;
            }
            
            gaugeContainer_IO_Slider.Invalidate();
        }

        private void Light_Keypad()
        {
            m_last_demo_board_index = 1;

            for (int i = 0; i < gaugeContainer_Circular.StateIndicators.Count; i++)
            {
                gaugeContainer_Circular.StateIndicators[i].Value = Communication.OFF;
            }
            
            gaugeContainer_Circular.Invalidate();

            // The keypad uses the same layout as the wheel, with its first 10 indicators as
            // sensors and the rest as the highlight.
            for (int i = 0; i < 10; i++)
            {
                gaugeContainer_Keypad.StateIndicators[i].Value = Communication.OFF;
            }

            for (int i = 10; i < gaugeContainer_Keypad.StateIndicators.Count; i++)
            {
                gaugeContainer_Keypad.StateIndicators[i].Value = Communication.ON;
            }
            
            gaugeContainer_Keypad.Invalidate();

            for (int i = 0; i < gaugeContainer_IO_Slider.StateIndicators.Count; i++)
            {
                gaugeContainer_IO_Slider.StateIndicators[i].Value = Communication.OFF;
            }
            
            gaugeContainer_IO_Slider.Invalidate();
        }

        private void Light_Slider()
        {
            m_last_demo_board_index = 2;

            for (int i = 0; i < gaugeContainer_Circular.StateIndicators.Count; i++)
            {
                gaugeContainer_Circular.StateIndicators[i].Value = Communication.OFF;
            }
            
            gaugeContainer_Circular.Invalidate();

            for (int i = 0; i < gaugeContainer_Keypad.StateIndicators.Count; i++)
            {
                gaugeContainer_Keypad.StateIndicators[i].Value = Communication.OFF;
            }
            
            gaugeContainer_Keypad.Invalidate();

            // The slider's first 7 indicators are sensors; those from 7 up form the highlight.
            for (int i = 0; i < 7; i++)
            {
                gaugeContainer_IO_Slider.StateIndicators[i].Value = Communication.OFF;
            }

            for (int i = 7; i < gaugeContainer_IO_Slider.StateIndicators.Count; i++)
            {
                gaugeContainer_IO_Slider.StateIndicators[i].Value = Communication.ON;
            }
            
            gaugeContainer_IO_Slider.Invalidate();
        }

        private void Light_AMAD_Gamepad()
        {
            m_last_amad_board_index = 0;

            // For the USB gamepad, the sensor count comes from Form1.NUM_AMAD_GAMEPAD_SENSORS
            // rather than a fixed number, and indicators past that count are the highlight.
            for (int i = 0; i < Form1.NUM_AMAD_GAMEPAD_SENSORS; i++)
            {
                gaugeContainer_AMAD_Gamepad.StateIndicators[i].Value = Communication.OFF;
            }

            for (int i = Form1.NUM_AMAD_GAMEPAD_SENSORS; i < gaugeContainer_AMAD_Gamepad.StateIndicators.Count; i++)
            {
                gaugeContainer_AMAD_Gamepad.StateIndicators[i].Value = Communication.ON;
            }

            gaugeContainer_AMAD_Gamepad.Invalidate();

            for (int i = 0; i < gaugeContainer_AMAD_Calculator.StateIndicators.Count; i++)
            {
                gaugeContainer_AMAD_Calculator.StateIndicators[i].Value = Communication.OFF;
            }

            gaugeContainer_AMAD_Calculator.Invalidate();

            for (int i = 0; i < gaugeContainer_AMAD_Slider.StateIndicators.Count; i++)
            {
                gaugeContainer_AMAD_Slider.StateIndicators[i].Value = Communication.OFF;
            }

            gaugeContainer_AMAD_Slider.Invalidate();
        }

        private void Light_AMAD_Calculator()
        {
            m_last_amad_board_index = 1;

            for (int i = 0; i < gaugeContainer_AMAD_Gamepad.StateIndicators.Count; i++)
            {
                gaugeContainer_AMAD_Gamepad.StateIndicators[i].Value = Communication.OFF;
            }

            gaugeContainer_AMAD_Gamepad.Invalidate();

            // Same sensor/highlight split as the gamepad, using Form1.NUM_AMAD_CALCULATOR_SENSORS.
            for (int i = 0; i < Form1.NUM_AMAD_CALCULATOR_SENSORS; i++)
            {
                gaugeContainer_AMAD_Calculator.StateIndicators[i].Value = Communication.OFF;
            }

            for (int i = Form1.NUM_AMAD_CALCULATOR_SENSORS; i < gaugeContainer_AMAD_Calculator.StateIndicators.Count; i++)
            {
                gaugeContainer_AMAD_Calculator.StateIndicators[i].Value = Communication.ON;
            }

            gaugeContainer_AMAD_Calculator.Invalidate();

            for (int i = 0; i < gaugeContainer_AMAD_Slider.StateIndicators.Count; i++)
            {
                gaugeContainer_AMAD_Slider.StateIndicators[i].Value = Communication.OFF;
            }

            gaugeContainer_AMAD_Slider.Invalidate();
        }

        private void Light_AMAD_Slider()
        {
            m_last_amad_board_index = 2;

            for (int i = 0; i < gaugeContainer_AMAD_Gamepad.StateIndicators.Count; i++)
            {
                gaugeContainer_AMAD_Gamepad.StateIndicators[i].Value = Communication.OFF;
            }

            gaugeContainer_AMAD_Gamepad.Invalidate();

            for (int i = 0; i < gaugeContainer_AMAD_Calculator.StateIndicators.Count; i++)
            {
                gaugeContainer_AMAD_Calculator.StateIndicators[i].Value = Communication.OFF;
            }

            gaugeContainer_AMAD_Calculator.Invalidate();

            // The USB slider has a fixed 17 sensor indicators; anything above index 16 is the
            // highlight.
            for (int i = 0; i < 17; i++)
            {
                gaugeContainer_AMAD_Slider.StateIndicators[i].Value = Communication.OFF;
            }

            for (int i = 17; i < gaugeContainer_AMAD_Slider.StateIndicators.Count; i++)
            {
                gaugeContainer_AMAD_Slider.StateIndicators[i].Value = Communication.ON;
            }

            gaugeContainer_AMAD_Slider.Invalidate();
        }
      
        // Thread safe
        private void Clear_all_Indicators()
        {
            // Posted with BeginInvoke, so a background caller does not wait for the clear to
            // happen.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new thread_clear_state_indicators(this.Clear_all_Indicators));
            }
            else
            {
                // Clears only the sensor indicators (8 wheel, 10 keypad, 7 slider) and leaves the
                // highlight indicators alone, so the selected board stays lit.
                for (int i = 0; i < 8; i++)
                {
                    gaugeContainer_Circular.StateIndicators[i].Value = Communication.OFF;
                }
                gaugeContainer_Circular.Invalidate();

                for (int i = 0; i < 10; i++)
                {
                    gaugeContainer_Keypad.StateIndicators[i].Value = Communication.OFF;
                }
                gaugeContainer_Keypad.Invalidate();

                for (int i = 0; i < 7; i++)
                {
                    gaugeContainer_IO_Slider.StateIndicators[i].Value = Communication.OFF;
                }
                gaugeContainer_IO_Slider.Invalidate();
            }
        }

        private void numericUpDown_Slave_Addr_ValueChanged(object sender, EventArgs e)
        {
            // This goes up and down by 1, but we'll only allow even addresses to be programmed
            if ((byte)numericUpDown_Slave_Addr.Value%2 != 0)
            {
                // Writing the even value fires this handler again, and that second call does the
                // work. Returning here stops the work running twice. For example, 0x53 becomes
                // 0x52, and 1 becomes 0.
                numericUpDown_Slave_Addr.Value = (byte)numericUpDown_Slave_Addr.Value - 1;
                return;
            }

            if (m_form_has_loaded && ((byte)numericUpDown_Slave_Addr.Value % 2) == 0)
            {
                // A new address resets the custom gauge range to indexes 0..1 and shows "--" until
                // a sensor count is reported.
                Form1.m_custom_settings.lower_gauge_index = 0;
                Form1.m_custom_settings.upper_gauge_index = 1;
                this.label_Sensors.Text = "--";
                if (Form1.m_sensor_is_attached)
                {
                    // While a sensor is attached, polling stops, the device is marked detached,
                    // the address and gauges are updated, and the search is signalled before
                    // polling restarts. This way no poll runs with a mix of old and new address.
                    Form1.m_thread_toggle_polling(false);
                    Form1.m_sensor_is_attached = false;
                    Form1.CUSTOM_SLAVE_ADDRESS = (byte)numericUpDown_Slave_Addr.Value;
                    Form1.m_thread_Change_Gauges_To_Defined_Setting.Invoke(gauge_indexes.CUSTOM);
                    Form1.m_look_for_sensor.Set();

                    Form1.m_thread_toggle_polling(true);
                }
                else
                {
                    // With no sensor attached, only the stored address and the gauges change; the
                    // search thread is not woken.
                    Form1.CUSTOM_SLAVE_ADDRESS = (byte)numericUpDown_Slave_Addr.Value;
                    Form1.m_thread_Change_Gauges_To_Defined_Setting.Invoke(gauge_indexes.CUSTOM);
                }
            }
        }

        private void openCustomSettingToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Only a successful read changes anything. Gauges are switched to custom first, then
            // the stored last values, button states, and trip and guardband values are applied to
            // them.
            if (Communication.read_custom_preference_file())
            {
                Form1.m_thread_Change_Gauges_To_Defined_Setting(gauge_indexes.CUSTOM);
                Form1.m_thread_copy_custom_last_values_to_current_display();
                Form1.m_thread_determine_button_state();
                Form1.Write_Last_Trip_And_Guardband_Values();
            }
        }

        private void saveCustomSettingToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Current settings and sensor names are copied into shared state first, so the
            // preference file is written from up-to-date values.
            Form1.copy_current_settings_for_later_use();
            Form1.m_save_custom_sensor_names();
            Communication.create_custom_preference_file();
        }

        // AMAD BOARD TAB METHODS
        // AMAD Gamepad
        private void gaugeContainer_AMAD_Gamepad_MouseDown(object sender, MouseEventArgs e)
        {
            // These handlers pass a BOARD_TYPE value where Light_Correct_Demo_Board_Object
            // compares against gauge_indexes cases.
            Light_Correct_Demo_Board_Object((int)Form1.BOARD_TYPE.AMAD_GAMEPAD);
        }

        // AMAD Calculator
        private void gaugeContainer_AMAD_Calculator_MouseDown(object sender, MouseEventArgs e)
        {
            Light_Correct_Demo_Board_Object((int)Form1.BOARD_TYPE.AMAD_CALCULATOR);
        }

        // AMAD Slider
        private void gaugeContainer_AMAD_Slider_MouseDown(object sender, MouseEventArgs e)
        {
            Light_Correct_Demo_Board_Object((int)Form1.BOARD_TYPE.AMAD_SLIDER);
        }

        private void checkBox_pksa_supply_power_CheckedChanged(object sender, EventArgs e)
        {
            if (this.checkBox_pksa_supply_power.Checked)
            {
                // The flag is stored for the custom tab's next use, and the supply is switched on
                // the device right away.
                Form1.m_pksa_should_power_the_device = true;
                PICkitS.I2CM.Set_Source_Voltage(5.0F);
            }
            else
            {
                Form1.m_pksa_should_power_the_device = false;
                PICkitS.I2CM.Tell_PKSA_To_Use_External_Voltage_Source();
            }
        }

        private void numericUpDown_Sensor_Count_ValueChanged(object sender, EventArgs e)
        {
            // Changing the ID count rebuilds the mask to hold that many IDs.
            set_masked_textbox_mask((int)numericUpDown_Sensor_Count.Value);
        }

        private void set_masked_textbox_mask(int p_num_bytes)
        {
            // The old text is kept so the IDs already typed are put back after the mask changes.
            string temp_string = maskedTextBox_SensorID.Text;
            // Each 'A' is one required alphanumeric position and each space is a literal between
            // IDs. A count of 3 gives "AA AA AA"; any value outside 0-9 gets the ten-ID mask.
            switch (p_num_bytes)
            {
                case 0:
                    maskedTextBox_SensorID.Mask = "";
                    break;
                case 1:
                    maskedTextBox_SensorID.Mask = "AA";
                    break;
                case 2:
                    maskedTextBox_SensorID.Mask = "AA AA";
                    break;
                case 3:
                    maskedTextBox_SensorID.Mask = "AA AA AA";
                    break;
                case 4:
                    maskedTextBox_SensorID.Mask = "AA AA AA AA";
                    break;
                case 5:
                    maskedTextBox_SensorID.Mask = "AA AA AA AA AA";
                    break;
                case 6:
                    maskedTextBox_SensorID.Mask = "AA AA AA AA AA AA";
                    break;
                case 7:
                    maskedTextBox_SensorID.Mask = "AA AA AA AA AA AA AA";
                    break;
                case 8:
                    maskedTextBox_SensorID.Mask = "AA AA AA AA AA AA AA AA";
                    break;
                case 9:
                    maskedTextBox_SensorID.Mask = "AA AA AA AA AA AA AA AA AA";
                    break;
                default:
                    maskedTextBox_SensorID.Mask = "AA AA AA AA AA AA AA AA AA AA";
                    break;
            }

            if (p_num_bytes != 0)
            {
                // Twenty spaces, one per character of a ten-ID mask, are appended to the old text
                // before it is put back into the new mask.
                maskedTextBox_SensorID.Text = temp_string + "                    ";
            }
            else
            {
                maskedTextBox_SensorID.Text = "";
            }
        }

        private void button_Custom_MT2_Apply_Click(object sender, EventArgs e)
        {
            byte[] group_id = new byte[10];
            // An empty separator array splits on whitespace, and empty entries are dropped. For
            // example, "0A 1F" gives ["0A", "1F"]. The mask allows at most ten IDs, which matches
            // the size of group_id.
            string[] id_strings = maskedTextBox_SensorID.Text.Split(new Char[0], StringSplitOptions.RemoveEmptyEntries);

            for (int i = 0; i < id_strings.Length; i++)
            {
                // Each token is parsed as hex, so "1F" gives 0x1F. A bad token stops the method,
                // but the IDs parsed before it have already been copied into
                // m_custom_amad_sensor_array.
                if (!Byte.TryParse(id_strings[i], NumberStyles.HexNumber, null, out group_id[i]))
                {
                    MessageBox.Show("Error creating custom configuration");
                    return;
                }
                else
                {
                    Form1.m_custom_amad_sensor_array[i] = group_id[i];
                }
            }

            // Only after the firmware confirms the group are the search and polling restarted and
            // the custom sensor count and gauge count set to the number of IDs.
            if (PICkitS.mTouch2.Create_User_Defined_Sensor_Group((byte)id_strings.Length, ref group_id))
            {
                Form1.m_look_for_sensor.Set();
                Form1.m_thread_toggle_polling.Invoke(true);
                Form1.NUM_AMAD_CUSTOM_SENSORS = (ushort)id_strings.Length;
                Form1.m_settings.num_gauges = (ushort)id_strings.Length;
                Form1.m_thread_determine_button_state.Invoke();
                MessageBox.Show("Custom configuration written to firmware and verified");
            }
            else
            {
                MessageBox.Show("Error creating custom configuration");
            }
        }

        private void display_custom_amad_settings()
        {
            // The read buffer holds 100 IDs, much more than the ten the entry mask allows.
            byte[] group_id = new byte[100];
            byte num_ids = 0;
            bool success;

            success = PICkitS.mTouch2.Read_User_Defined_Sensor_Group(ref num_ids, ref group_id);

            if ( success && (num_ids > 0))
            {
                // Setting the count fires numericUpDown_Sensor_Count_ValueChanged, which resizes
                // the mask before the IDs are written into it.
                numericUpDown_Sensor_Count.Value = num_ids;
                string id_temp_string = "";

                for (int i = 0; i < num_ids; i++ )
                {
                    // IDs are joined without spaces (0x0A and 0x1F give "0A1F"), and the mask adds
                    // the separators when the text is set.
                    id_temp_string += String.Format("{0:X2}", group_id[i]);
                    Form1.m_custom_amad_sensor_array[i] = group_id[i];
                }
                maskedTextBox_SensorID.Text = id_temp_string;
                Form1.NUM_AMAD_CUSTOM_SENSORS = num_ids;
            }
            else
            {
                // A failed read, or a group with no IDs, resets the box to one empty ID.
                set_masked_textbox_mask(1);
                numericUpDown_Sensor_Count.Value = 1;
            }
        }

        private void toolStripMenuItem_Custom_MT2_Open_Click(object sender, EventArgs e)
        {
            if (Communication.read_custom_amad_preference_file())
            {
                Form1.m_thread_Change_Gauges_To_Defined_Setting(gauge_indexes.AMAD_CUSTOM);
                Form1.m_thread_copy_custom_amad_last_values_to_current_display();
                Form1.m_thread_determine_button_state();
                Form1.Write_Last_Trip_And_Guardband_Values();
                // The count is set before the text, so the mask already fits the loaded IDs.
                numericUpDown_Sensor_Count.Value = Form1.NUM_AMAD_CUSTOM_SENSORS;
                string temp_string = "";

                for (int i = 0; i < Form1.NUM_AMAD_CUSTOM_SENSORS; i++)
                {
                    temp_string += String.Format("{0:X2}", Form1.m_custom_amad_sensor_array[i]);
                }
                maskedTextBox_SensorID.Text = temp_string;

                // The file's IDs are then written to firmware by running the Apply handler on the
                // text just built.
                this.button_Custom_MT2_Apply_Click(sender, e);
            }
        }

        private void toolStripMenuItem_Custom_MT2_Save_Click(object sender, EventArgs e)
        {
            string[] id_temp_string = maskedTextBox_SensorID.Text.Split(new Char[0], StringSplitOptions.RemoveEmptyEntries);
            byte id;

            // Empty input is refused before anything is stored or saved.
            if (id_temp_string.Length == 0)
            {
                MessageBox.Show("Error: sensor id's are hex, 00-FF");
                return;
            }

            for (int i = 0; i < id_temp_string.Length; i++)
            {
                if (!Byte.TryParse(id_temp_string[i], NumberStyles.HexNumber, null, out id))
                {
                    MessageBox.Show("Error: sensor id's are hex, 00-FF");
                    return;
                }
                else
                {
                    // IDs are stored as they are parsed; an invalid entry later in the list stops
                    // the save, but the earlier IDs remain in the array.
                    Form1.m_custom_amad_sensor_array[i] = id;
                }
            }
            // The count is updated only after every ID has parsed, then settings and names are
            // copied before the file is written.
            Form1.NUM_AMAD_CUSTOM_SENSORS = (ushort)id_temp_string.Length;

            Form1.copy_current_settings_for_later_use();
            Form1.m_save_custom_amad_sensor_names();
            Communication.create_custom_amad_preference_file();
        }

        private void readCurrentFirmwareConfigurationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Shows what the firmware holds in the ID box and count, without writing anything to
            // the device.
            display_custom_amad_settings();
        }
    }
}
