/*
 * Runs the main window of a touch-sensor diagnostic tool: it shows one linear gauge per sensor in
 * a chosen range and keeps per-board settings in static fields that other windows reach through
 * published delegates. A background thread waits on m_look_for_sensor and retries every
 * SEARCH_PAUSE ms until the board answers, while timer_Poll reads the board on the window's thread
 * and wakes the search again when a read fails. Each reading lands in m_sensor_data, which
 * update_gauges draws under m_sensor_data_mutex, and show_readings lights the touched sensors
 * through Setup. When boards or ranges change, copy_current_settings_for_later_use saves what the
 * gauges show into that board's last_values array, and display_gauges rebuilds the gauges from the
 * new board's array.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Dundas.Gauges.WinControl;
using Dundas.Gauges.Utilities;

namespace CapSensor
{
    // The boards, in the order of Form1.BOARD_TYPE: the Board window mixes the two
    public enum gauge_indexes { WHEEL, KEYPAD, SLIDER, BUTTON4, CUSTOM, AMAD_GAMEPAD, AMAD_CALCULATOR, AMAD_SLIDER, AMAD_CUSTOM }

    public partial class Form1 : Form
    {
        #region Constants

        /// <summary>
        /// Kept in the same order as gauge_indexes, because the code casts between the two enums
        /// and indexes NUM_BOARD_SENSORS and LAST_VALUES by (int) of either value.
        /// </summary>
        public enum BOARD_TYPE { WHEEL, KEYPAD, SLIDER, BUTTON_4, CUSTOM, AMAD_GAMEPAD, AMAD_CALCULATOR, AMAD_SLIDER, AMAD_CUSTOM }

        /// <summary>
        /// Sizes every per-sensor array (m_sensor_data, each last_values array,
        /// m_custom_amad_sensor_array), so no sensor index may reach this value.
        /// </summary>
        public const int MAX_NUM_SENSORS = 32;
        public const int MIN_NUM_SENSORS = 1;
        public const ushort NUM_AMAD_GAMEPAD_SENSORS = 9;
        public const ushort NUM_AMAD_CALCULATOR_SENSORS = 20;
        public const ushort NUM_AMAD_SLIDER_SENSORS = 3;

        // Sensors on each board, in BOARD_TYPE order; the custom boards keep their own count
        private static readonly ushort[] NUM_BOARD_SENSORS = { 4, 10, 7, 4, 0, NUM_AMAD_GAMEPAD_SENSORS, NUM_AMAD_CALCULATOR_SENSORS, NUM_AMAD_SLIDER_SENSORS, 0 };

        private const ushort DEFAULT_LOWER_LIMIT = 0;
        private const ushort DEFAULT_UPPER_LIMIT = 1023;
        private const ushort DEFAULT_TRIP = 50;
        private const ushort DEFAULT_GUARDBAND = 20;
        /// <summary>
        /// Pixel width of one gauge column; display_gauges sizes the window as columns *
        /// GAUGE_WIDTH and places each name box at k * GAUGE_WIDTH.
        /// </summary>
        private const int GAUGE_WIDTH = 70;
        private const int SEARCH_PAUSE = 1000;          // ms between two looks for a missing board
        /// <summary>
        /// show_readings maps the 0..255 slider value onto segments 1..16 with this count.
        /// </summary>
        private const int MT2_SLIDER_SEGMENTS = 16;

        #endregion

        #region Types

        /// <summary>
        /// The range on display is lower_gauge_index inclusive to upper_gauge_index exclusive, and
        /// determine_button_state keeps it inside 0..num_gauges with at least one gauge.
        /// </summary>
        public struct gauge_settings
        {
            public ushort num_gauges;
            public int lower_gauge_index;
            public int upper_gauge_index;
            public byte slave_addr;
            public ushort gauge_lower_limit;
            public ushort gauge_upper_limit;
            public bool enable_polling;
        }

        /// <summary>
        /// One sensor's latest reading and settings; update_gauges draws the Trip and Guardband
        /// pointers at avg minus trip and avg minus guardband, within a scale from LL to UL.
        /// </summary>
        public struct sensor_data
        {
            public ushort raw;
            public ushort avg;
            public ushort trip;
            public ushort guardband;
            public ushort LL;
            public ushort UL;
        }

        /// <summary>
        /// For the gamepad and calculator boards, bit i of button_touch marks sensor i as touched;
        /// for the slider board, any non-zero value means touched, and slider_value gives the
        /// position.
        /// </summary>
        public struct detect_data
        {
            public uint button_touch;
            public byte slider_value;
        }

        /// <summary>
        /// What a board's gauge showed when it was last on display, kept per sensor so that
        /// switching back can restore names, pointer values and which pointers are visible.
        /// </summary>
        public struct last_values
        {
            public string DisplayName;
            public ushort guardband;
            public ushort trip;
            public ushort aux1;
            public ushort aux2;
            public bool guardband_visible;
            public bool trip_visible;
            public bool aux1_visible;
            public bool aux2_visible;
            public ushort LL;
            public ushort UL;
        }

        // A flag per board, true until that board's gauges have been shown
        public class board_flags
        {
            public bool wheel = true, keypad = true, slider = true, button_4 = true, custom = true;
            public bool amad_gamepad = true, amad_calculator = true, amad_slider = true, custom_amad = true;

            /// <summary>
            /// Returns a reference, so a caller can assign through it, as in
            /// m_first_time_displayed.of(board) = false; AMAD_CUSTOM, and any value outside the
            /// enum, falls to custom_amad.
            /// </summary>
            public ref bool of(BOARD_TYPE p_board)
            {
                switch (p_board)
                {
                    case BOARD_TYPE.WHEEL: return ref wheel;
                    case BOARD_TYPE.KEYPAD: return ref keypad;
                    case BOARD_TYPE.SLIDER: return ref slider;
                    case BOARD_TYPE.BUTTON_4: return ref button_4;
                    case BOARD_TYPE.CUSTOM: return ref custom;
                    case BOARD_TYPE.AMAD_GAMEPAD: return ref amad_gamepad;
                    case BOARD_TYPE.AMAD_CALCULATOR: return ref amad_calculator;
                    case BOARD_TYPE.AMAD_SLIDER: return ref amad_slider;
                    default: return ref custom_amad;
                }
            }
        }

        #endregion

        #region Shared State

        public static BOARD_TYPE m_board_type = BOARD_TYPE.KEYPAD;
        public static string m_device_type = "PKSA";
        public static Point m_form_location;

        /// <summary>
        /// Every settings value starts as one gauge in the range [0, 1), with polling on;
        /// m_settings is the live copy, and the two custom copies keep each custom board's range
        /// while another board is shown.
        /// </summary>
        public static gauge_settings m_settings = initial_settings();
        public static gauge_settings m_custom_settings = initial_settings();
        public static gauge_settings m_custom_amad_settings = initial_settings();

        /// <summary>
        /// Indexed by sensor number, not by position on screen; change_nav_display,
        /// copy_last_values_to_display and update_gauges take m_sensor_data_mutex around their
        /// passes over it.
        /// </summary>
        public static sensor_data[] m_sensor_data = new sensor_data[MAX_NUM_SENSORS];
        public static Mutex m_sensor_data_mutex = new Mutex();
        public static detect_data m_detect_info;

        public static last_values[] m_wheel_last_values = default_last_values();
        public static last_values[] m_keypad_last_values = default_last_values();
        public static last_values[] m_slider_last_values = default_last_values();
        public static last_values[] m_4_button_last_values = default_last_values();
        public static last_values[] m_custom_last_values = default_last_values();
        public static last_values[] m_amad_gamepad_last_values = default_last_values();
        public static last_values[] m_amad_calculator_last_values = default_last_values();
        public static last_values[] m_amad_slider_last_values = default_last_values();
        public static last_values[] m_custom_amad_last_values = default_last_values();

        // The arrays above in BOARD_TYPE order
        private static readonly last_values[][] LAST_VALUES = { m_wheel_last_values, m_keypad_last_values, m_slider_last_values,
                                                                m_4_button_last_values, m_custom_last_values, m_amad_gamepad_last_values,
                                                                m_amad_calculator_last_values, m_amad_slider_last_values, m_custom_amad_last_values };

        public static board_flags m_first_time_displayed = new board_flags();

        public static byte[] m_custom_amad_sensor_array = new byte[MAX_NUM_SENSORS];
        public static byte CUSTOM_SLAVE_ADDRESS = Communication.TOUCH_SENSOR_SLAVE_ADDR;
        public static byte NUM_CUSTOM_SENSORS = 1;
        public static ushort NUM_AMAD_CUSTOM_SENSORS = 1;

        public static bool m_pksa_should_power_the_device = true;
        public static bool m_use_default_trip_and_guardband = false;
        public static bool m_sensor_is_attached = false;
        /// <summary>
        /// An auto-reset event: each Set wakes the search thread once, from Form1_Load, from a
        /// failed poll, or from a reset of the navigation display.
        /// </summary>
        public static AutoResetEvent m_look_for_sensor = new AutoResetEvent(false);
        /// <summary>
        /// Set while the search thread sits idle waiting for a request, and reset while it is
        /// searching; it starts set because no search has run yet.
        /// </summary>
        public static ManualResetEvent m_search_thread_is_stopped = new ManualResetEvent(true);
        public static bool m_Help_is_displayed = false;
        public static bool m_gaugepopup_is_open = false;
        public static int m_selected_gauge_index_by_name = -1;

        /// <summary>
        /// These delegates are published so that code off the window's thread can reach the
        /// thread-safe methods; they are assigned in Form1_Load and are null before it runs.
        /// </summary>
        public static thread_Change_Gauges_To_Defined_Setting m_thread_Change_Gauges_To_Defined_Setting;
        public static thread_change_nav_display m_thread_change_nav_display;
        public static thread_toggle_polling m_thread_toggle_polling;
        public static thread_update_upper_limit m_thread_update_upper_limit;
        public static thread_update_lower_limit m_thread_update_lower_limit;
        public static thread_determine_button_state m_thread_determine_button_state;
        public static thread_copy_custom_last_values_to_current_display m_thread_copy_custom_last_values_to_current_display;
        public static thread_copy_custom_amad_last_values_to_current_display m_thread_copy_custom_amad_last_values_to_current_display;
        public static thread_save_custom_sensor_names m_save_custom_sensor_names;
        public static thread_save_custom_amad_sensor_names m_save_custom_amad_sensor_names;

        // The window whose gauges show the current board
        private static Form1 m_main_form;

        #endregion

        // The board whose gauges are on display
        private BOARD_TYPE m_displayed_board;
        private Setup m_setup;
        private Thread m_search_thread;

        public Form1()
        {
            InitializeComponent();
            m_main_form = this;
        }

        #region Public Methods

        // Puts m_settings back to the current board's defaults
        public static void set_settings_to_default_values()
        {
            // For KEYPAD this gives num_gauges 10 and the range [0, 10), so every sensor is shown;
            // the custom boards show only the first gauge, [0, 1). Polling is left as it was.
            m_settings.num_gauges = (m_board_type == BOARD_TYPE.CUSTOM) ? NUM_CUSTOM_SENSORS
                                  : (m_board_type == BOARD_TYPE.AMAD_CUSTOM) ? NUM_AMAD_CUSTOM_SENSORS
                                  : NUM_BOARD_SENSORS[(int)m_board_type];
            m_settings.lower_gauge_index = 0;
            m_settings.upper_gauge_index = is_custom(m_board_type) ? 1 : m_settings.num_gauges;
            // Only CUSTOM uses its own slave address; AMAD_CUSTOM and every fixed board use
            // Communication.TOUCH_SENSOR_SLAVE_ADDR.
            m_settings.slave_addr = (m_board_type == BOARD_TYPE.CUSTOM) ? CUSTOM_SLAVE_ADDRESS : Communication.TOUCH_SENSOR_SLAVE_ADDR;
            m_settings.gauge_lower_limit = DEFAULT_LOWER_LIMIT;
            m_settings.gauge_upper_limit = DEFAULT_UPPER_LIMIT;
        }

        // Keeps what the gauges on display show as their board's last values
        public static void copy_current_settings_for_later_use()
        {
            // m_displayed_board is used instead of m_board_type so that the gauges still on screen
            // are saved under the board they belong to, even after m_board_type has moved on.
            BOARD_TYPE board = m_main_form.m_displayed_board;
            last_values[] last = LAST_VALUES[(int)board];

            foreach (LinearGauge gauge in m_main_form.gaugeContainer_Main.LinearGauges)
            {
                // display_gauges names each gauge and its name box with the sensor index, so
                // parsing the name gives the index into m_sensor_data and into the board's last
                // values.
                int i = Int32.Parse(gauge.Name);
                last[i].DisplayName = m_main_form.panel_Names.Controls[gauge.Name].Text;
                last[i].trip = m_sensor_data[i].trip;
                last[i].guardband = m_sensor_data[i].guardband;
                last[i].LL = m_sensor_data[i].LL;
                last[i].UL = m_sensor_data[i].UL;
                last[i].aux1 = (ushort)gauge.Pointers["Aux1"].Value;
                last[i].aux2 = (ushort)gauge.Pointers["Aux2"].Value;
                last[i].trip_visible = gauge.Pointers["Trip"].Visible;
                last[i].guardband_visible = gauge.Pointers["Guardband"].Visible;
                last[i].aux1_visible = gauge.Pointers["Aux1"].Visible;
                last[i].aux2_visible = gauge.Pointers["Aux2"].Visible;
            }

            // For the custom boards the whole m_settings, range included, is saved so that
            // Change_Gauges_To_Defined_Setting can restore it; the fixed boards are reset to their
            // defaults each time instead.
            if (board == BOARD_TYPE.CUSTOM)
            {
                m_custom_settings = m_settings;
            }
            else if (board == BOARD_TYPE.AMAD_CUSTOM)
            {
                m_custom_amad_settings = m_settings;
            }

            // Assigns through the reference returned by of(), clearing that board's first-display
            // flag.
            m_first_time_displayed.of(board) = false;
        }

        public static void Write_Last_Trip_And_Guardband_Values()
        {
            // With the default trip and guardband option on, nothing is written to the board.
            if (m_use_default_trip_and_guardband)
            {
                return;
            }

            last_values[] last = LAST_VALUES[(int)m_board_type];
            // Only the sensors in the range on display are written, each one through
            // translate_display_index_to_board_index, with the trip and guardband remembered for
            // the current board.
            for (int i = m_settings.lower_gauge_index; i < m_settings.upper_gauge_index; i++)
            {
                Communication.WriteTripGuardband(m_settings.slave_addr, (byte)Communication.translate_display_index_to_board_index(i),
                                                 last[i].trip, last[i].guardband);
            }
        }

        #endregion

        #region Thread Safe Methods

        // Thread safe
        private void Change_Gauges_To_Defined_Setting(gauge_indexes p_board)
        {
            // From another thread this uses Invoke, which blocks until the window's thread has
            // made the change.
            if (this.InvokeRequired)
            {
                thread_Change_Gauges_To_Defined_Setting d = new thread_Change_Gauges_To_Defined_Setting(Change_Gauges_To_Defined_Setting);
                object[] temp = { p_board };
                this.Invoke(d, temp);
                return;
            }

            m_board_type = (BOARD_TYPE)p_board;
            switch (m_board_type)
            {
                case BOARD_TYPE.CUSTOM:
                    // Polling is carried over into the saved custom settings before they replace
                    // m_settings, so switching boards does not turn polling on or off; the saved
                    // range comes back, but num_gauges takes the sensor count as it stands now.
                    m_custom_settings.enable_polling = m_settings.enable_polling;
                    m_settings = m_custom_settings;
                    m_settings.num_gauges = NUM_CUSTOM_SENSORS;
                    m_settings.slave_addr = CUSTOM_SLAVE_ADDRESS;
                    break;

                case BOARD_TYPE.AMAD_CUSTOM:
                    m_custom_amad_settings.enable_polling = m_settings.enable_polling;
                    m_settings = m_custom_amad_settings;
                    m_settings.num_gauges = NUM_AMAD_CUSTOM_SENSORS;
                    break;

                default:
                    set_settings_to_default_values();
                    break;
            }

            // m_board_type has just been set to this board, so the board check in
            // copy_last_values_to_display passes and the gauges are rebuilt.
            copy_last_values_to_display(m_board_type);
        }

        // Thread safe
        private void Update_Status_Label(string p_label)
        {
            if (this.InvokeRequired)
            {
                thread_Update_Status_Label d = new thread_Update_Status_Label(Update_Status_Label);
                object[] temp = { p_label };
                // BeginInvoke queues the text change and returns at once, unlike the other
                // wrappers, so the search thread does not wait on the window's thread just to set
                // the status.
                this.BeginInvoke(d, temp);
                return;
            }

            toolStripStatusLabel_Status.Text = p_label;
        }

        // Thread safe
        private void change_nav_display(bool p_display, bool p_reset_display)
        {
            if (this.InvokeRequired)
            {
                thread_change_nav_display d = new thread_change_nav_display(change_nav_display);
                object[] temp = { p_display, p_reset_display };
                this.Invoke(d, temp);
                return;
            }

            panel_Navigation.Visible = p_display;

            // A reset zeroes raw and avg for every sensor, redraws and clears the Board window's
            // indicators, and then marks the board detached and wakes the search thread to look
            // for it again.
            if (p_reset_display)
            {
                m_sensor_data_mutex.WaitOne();
                for (int i = 0; i < MAX_NUM_SENSORS; i++)
                {
                    m_sensor_data[i].raw = 0;
                    m_sensor_data[i].avg = 0;
                }
                m_sensor_data_mutex.ReleaseMutex();

                update_gauges();
                Setup.m_thread_clear_state_indicators();
                m_sensor_is_attached = false;
                m_look_for_sensor.Set();
            }
        }

        // Thread safe: the count a custom board reports, taken on the window's thread that also switches boards
        private void change_custom_sensor_count(byte p_count)
        {
            // look_for_sensor calls this from the search thread; Invoke makes the count change on
            // the window's thread, the same thread that switches boards.
            if (this.InvokeRequired)
            {
                thread_change_sensor_count d = new thread_change_sensor_count(change_custom_sensor_count);
                object[] temp = { p_count };
                this.Invoke(d, temp);
                return;
            }

            // Counts reported while any other board is selected are dropped.
            if (m_board_type == BOARD_TYPE.CUSTOM)
            {
                NUM_CUSTOM_SENSORS = p_count;
                m_settings.num_gauges = p_count;
                Setup.m_thread_change_sensor_count(p_count);
                determine_button_state();
            }
        }

        // Thread safe
        private void determine_button_state()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new thread_determine_button_state(determine_button_state));
                return;
            }

            // With lower 0, upper 4 and num_gauges 10: the left add button is off, both remove
            // buttons are on because 4 - 0 > 1, and the right add button is on because 4 < 10.
            // These buttons are the only bound on change_displayed_range.
            button_Add_Low.Enabled = (m_settings.lower_gauge_index > 0);
            button_Remove_Low.Enabled = (m_settings.upper_gauge_index - m_settings.lower_gauge_index > 1);
            button_Remove_High.Enabled = button_Remove_Low.Enabled;
            button_Add_High.Enabled = (m_settings.upper_gauge_index < m_settings.num_gauges);
        }

        // Thread safe
        private void toggle_polling(bool p_toggle)
        {
            if (this.InvokeRequired)
            {
                thread_toggle_polling d = new thread_toggle_polling(toggle_polling);
                object[] temp = { p_toggle };
                this.Invoke(d, temp);
                return;
            }

            // timer_Poll_Tick reads this flag, so the next tick sees the change.
            m_settings.enable_polling = p_toggle;
        }

        // Thread safe
        private void update_upper_limit(int p_index, ushort p_value)
        {
            if (this.InvokeRequired)
            {
                thread_update_upper_limit d = new thread_update_upper_limit(update_upper_limit);
                object[] temp = { p_index, p_value };
                this.Invoke(d, temp);
                return;
            }

            // p_index is a sensor index into m_sensor_data, not a position among the gauges on
            // screen.
            m_sensor_data[p_index].UL = p_value;
            update_gauges();
        }

        // Thread safe
        private void update_lower_limit(int p_index, ushort p_value)
        {
            if (this.InvokeRequired)
            {
                thread_update_lower_limit d = new thread_update_lower_limit(update_lower_limit);
                object[] temp = { p_index, p_value };
                this.Invoke(d, temp);
                return;
            }

            m_sensor_data[p_index].LL = p_value;
            update_gauges();
        }

        // Thread safe
        private void save_custom_sensor_names()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new thread_save_custom_sensor_names(save_custom_sensor_names));
                return;
            }

            // save_sensor_names does nothing unless the custom board's gauges are the ones shown.
            save_sensor_names(BOARD_TYPE.CUSTOM);
        }

        // Thread safe
        private void save_custom_amad_sensor_names()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new thread_save_custom_amad_sensor_names(save_custom_amad_sensor_names));
                return;
            }

            save_sensor_names(BOARD_TYPE.AMAD_CUSTOM);
        }

        // Thread safe
        private void copy_custom_last_values_to_current_display()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new thread_copy_custom_last_values_to_current_display(copy_custom_last_values_to_current_display));
                return;
            }

            // Rebuilds the gauges only if the custom board is the current one.
            copy_last_values_to_display(BOARD_TYPE.CUSTOM);
        }

        // Thread safe
        private void copy_custom_amad_last_values_to_current_display()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new thread_copy_custom_amad_last_values_to_current_display(copy_custom_amad_last_values_to_current_display));
                return;
            }

            copy_last_values_to_display(BOARD_TYPE.AMAD_CUSTOM);
        }

        // Thread safe
        private void add_gauge_to_low_end()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new thread_add_gauge_to_low_end(add_gauge_to_low_end));
                return;
            }

            // Lowering the lower index by one adds the gauge for the next lower sensor on the
            // left.
            change_displayed_range(-1, 0);
        }

        // Thread safe
        private void remove_gauge_from_low_end()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new thread_remove_gauge_from_low_end(remove_gauge_from_low_end));
                return;
            }

            // Raising the lower index by one drops the leftmost gauge.
            change_displayed_range(1, 0);
        }

        // Thread safe
        private void add_gauge_to_high_end()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new thread_add_gauge_to_high_end(add_gauge_to_high_end));
                return;
            }

            // Raising the upper index by one adds the next sensor's gauge on the right.
            change_displayed_range(0, 1);
        }

        // Thread safe
        private void remove_gauge_from_high_end()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new thread_remove_gauge_from_high_end(remove_gauge_from_high_end));
                return;
            }

            // Lowering the upper index by one drops the rightmost gauge.
            change_displayed_range(0, -1);
        }

        #endregion

        #region Event Handlers

        private void Form1_Load(object sender, EventArgs e)
        {
            // The delegates are created first so that anything that calls through them during the
            // steps below finds them set.
            m_thread_Change_Gauges_To_Defined_Setting = new thread_Change_Gauges_To_Defined_Setting(Change_Gauges_To_Defined_Setting);
            m_thread_change_nav_display = new thread_change_nav_display(change_nav_display);
            m_thread_toggle_polling = new thread_toggle_polling(toggle_polling);
            m_thread_update_upper_limit = new thread_update_upper_limit(update_upper_limit);
            m_thread_update_lower_limit = new thread_update_lower_limit(update_lower_limit);
            m_thread_determine_button_state = new thread_determine_button_state(determine_button_state);
            m_thread_copy_custom_last_values_to_current_display = new thread_copy_custom_last_values_to_current_display(copy_custom_last_values_to_current_display);
            m_thread_copy_custom_amad_last_values_to_current_display = new thread_copy_custom_amad_last_values_to_current_display(copy_custom_amad_last_values_to_current_display);
            m_save_custom_sensor_names = new thread_save_custom_sensor_names(save_custom_sensor_names);
            m_save_custom_amad_sensor_names = new thread_save_custom_amad_sensor_names(save_custom_amad_sensor_names);

            // Defaults are put in place before the preference file is read.
            set_settings_to_default_values();
            Communication.read_preference_file();
            m_form_location = Location;
            // Builds the first set of gauges for the board type that stands after the preferences
            // were read.
            Change_Gauges_To_Defined_Setting((gauge_indexes)m_board_type);

            m_setup = new Setup();
            m_setup.Show(this);

            // A background thread, so it does not keep the process alive once the window has
            // closed.
            m_search_thread = new Thread(search_for_sensor);
            m_search_thread.IsBackground = true;
            m_search_thread.Start();
            // Wakes the search thread for its first look; timer_Poll does nothing until the board
            // is found.
            m_look_for_sensor.Set();
            timer_Poll.Start();
        }

        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The search thread is stopped first, then what the gauges show is saved into the last
            // values before the preference file is written.
            m_search_thread.Abort();
            copy_current_settings_for_later_use();
            Communication.create_preference_file();
        }

        // Reads the attached board while polling is on
        private void timer_Poll_Tick(object sender, EventArgs e)
        {
            // timer_Poll runs every 100 ms on the window's thread; a tick does nothing while no
            // board is attached or polling is off.
            if (!m_sensor_is_attached || !m_settings.enable_polling)
            {
                return;
            }

            if (Communication.read_sensor_data())
            {
                show_readings();
            }
            else
            {
                // A failed read marks the board detached and hands the search back to the search
                // thread.
                m_sensor_is_attached = false;
                m_look_for_sensor.Set();
            }
        }

        private void autoscaleToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Communication.Autoscale_All();
        }

        // The options show their current values
        private void optionsToolStripMenuItem_DropDownOpening(object sender, EventArgs e)
        {
            enablePollingToolStripMenuItem.Checked = m_settings.enable_polling;
            useDefaultTripAndGuardbandToolStripMenuItem.Checked = m_use_default_trip_and_guardband;
        }

        private void enablePollingToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Runs on the window's thread, so the delegate sets the flag directly without Invoke.
            m_thread_toggle_polling(!m_settings.enable_polling);
        }

        private void useDefaultTripAndGuardbandToolStripMenuItem_Click(object sender, EventArgs e)
        {
            m_use_default_trip_and_guardband = !m_use_default_trip_and_guardband;
        }

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // These defaults stay in the message if the Communication calls leave them unchanged.
            String pickits_version = "not found";
            FileVersionInfo version_info = null;
            UInt16 fw_version = 0;
            String fw_version_text = "not found";

            Communication.get_PickitS_info(ref pickits_version, ref version_info);
            Communication.return_fw_version(ref fw_version, ref fw_version_text);

            MessageBox.Show("mTouch Diagnostic Tool\n\nPICkitS.dll version: " + pickits_version +
                            "\nPKSA firmware version: " + fw_version_text, "About");
        }

        private void button_Add_Low_Click(object sender, EventArgs e)
        {
            add_gauge_to_low_end();
        }

        private void button_Remove_Low_Click(object sender, EventArgs e)
        {
            remove_gauge_from_low_end();
        }

        private void button_Remove_High_Click(object sender, EventArgs e)
        {
            remove_gauge_from_high_end();
        }

        private void button_Add_High_Click(object sender, EventArgs e)
        {
            add_gauge_to_high_end();
        }

        #endregion

        #region Private Methods

        // Waits for a request, then looks for the selected board until it answers
        private void search_for_sensor()
        {
            // Each pass sets m_search_thread_is_stopped while idle, waits for a request, then
            // retries every SEARCH_PAUSE ms until look_for_sensor succeeds; the timer can clear
            // m_sensor_is_attached and Set the event again later.
            while (true)
            {
                m_search_thread_is_stopped.Set();
                m_look_for_sensor.WaitOne();
                m_search_thread_is_stopped.Reset();
                m_sensor_is_attached = false;

                while (!m_sensor_is_attached)
                {
                    if (look_for_sensor())
                    {
                        m_sensor_is_attached = true;
                        Update_Status_Label("Board found");
                    }
                    else
                    {
                        Update_Status_Label("No board found");
                        Setup.m_thread_clear_state_indicators();
                        Thread.Sleep(SEARCH_PAUSE);
                    }
                }
            }
        }

        private static bool look_for_sensor()
        {
            byte count = 0;

            // Over USB a full data read counts as finding the board; otherwise the board must
            // answer a sensor-count request at the current slave address.
            if (m_device_type == "USB")
            {
                return Communication.read_sensor_data();
            }

            if (!Communication.ReadNumSensors(m_settings.slave_addr, ref count))
            {
                return false;
            }

            // The count is handed to the window's thread, which ignores it unless the current
            // board is CUSTOM.
            m_main_form.change_custom_sensor_count(count);
            return true;
        }

        // The last reading on the gauges, and the touched sensors lit on the Board window
        private void show_readings()
        {
            update_gauges();

            // The custom boards get no indicators; the AMAD boards take touches from
            // m_detect_info, and the fixed boards compare readings against the trip.
            switch (m_board_type)
            {
                case BOARD_TYPE.CUSTOM:
                case BOARD_TYPE.AMAD_CUSTOM:
                    break;

                case BOARD_TYPE.AMAD_SLIDER:
                    // Integer division maps 0..255 onto 1..16: slider value 0 gives 1, 128 gives 1
                    // + 2048 / 256 = 9, and 255 gives 1 + 4080 / 256 = 16.
                    int segment = 1 + m_detect_info.slider_value * MT2_SLIDER_SEGMENTS / 256;
                    for (int i = 1; i <= MT2_SLIDER_SEGMENTS; i++)
                    {
                        // Only one segment can be on, and only while button_touch is non-zero;
                        // these indicators are numbered from 1, the other boards' from 0.
                        bool touched = (m_detect_info.button_touch != 0) && (i == segment);
                        Setup.m_thread_change_button_state(gauge_indexes.AMAD_SLIDER, i, touched ? Communication.ON : Communication.OFF);
                    }
                    break;

                case BOARD_TYPE.AMAD_GAMEPAD:
                case BOARD_TYPE.AMAD_CALCULATOR:
                    for (int i = 0; i < m_settings.num_gauges; i++)
                    {
                        // Bit i of the mask stands for sensor i: a button_touch of 5 (binary 101)
                        // turns on sensors 0 and 2.
                        bool touched = (m_detect_info.button_touch & (1u << i)) != 0;
                        Setup.m_thread_change_button_state((gauge_indexes)m_board_type, i, touched ? Communication.ON : Communication.OFF);
                    }
                    break;

                default:
                    for (int i = 0; i < m_settings.num_gauges; i++)
                    {
                        // The subtraction is done in int, so a raw above avg gives a negative
                        // difference, not a wrapped one; with avg 600, raw 520 and trip 50, 80 >
                        // 50 counts as a touch.
                        bool touched = (m_sensor_data[i].avg - m_sensor_data[i].raw) > m_sensor_data[i].trip;
                        Setup.m_thread_change_button_state((gauge_indexes)m_board_type, i, touched ? Communication.ON : Communication.OFF);
                    }
                    break;
            }
        }

        private static bool is_custom(BOARD_TYPE p_board)
        {
            return (p_board == BOARD_TYPE.CUSTOM) || (p_board == BOARD_TYPE.AMAD_CUSTOM);
        }

        private static gauge_settings initial_settings()
        {
            // One gauge in the range [0, 1) over the default scale limits, with polling on.
            gauge_settings settings = new gauge_settings();
            settings.num_gauges = 1;
            settings.upper_gauge_index = 1;
            settings.slave_addr = Communication.TOUCH_SENSOR_SLAVE_ADDR;
            settings.gauge_lower_limit = DEFAULT_LOWER_LIMIT;
            settings.gauge_upper_limit = DEFAULT_UPPER_LIMIT;
            settings.enable_polling = true;
            return settings;
        }

        private static last_values[] default_last_values()
        {
            // Every sensor gets its index in its name, the default trip and guardband with both
            // pointers visible, and the default scale limits; aux values stay 0 and the aux
            // pointers stay hidden.
            last_values[] values = new last_values[MAX_NUM_SENSORS];
            for (int i = 0; i < MAX_NUM_SENSORS; i++)
            {
                values[i].DisplayName = "Sensor" + i;
                values[i].trip = DEFAULT_TRIP;
                values[i].guardband = DEFAULT_GUARDBAND;
                values[i].trip_visible = true;
                values[i].guardband_visible = true;
                values[i].LL = DEFAULT_LOWER_LIMIT;
                values[i].UL = DEFAULT_UPPER_LIMIT;
            }
            return values;
        }

        // The board's last values onto its gauges, when that board is the current one
        private void copy_last_values_to_display(BOARD_TYPE p_board)
        {
            // Called for a board that is not the current one, this leaves both the data and the
            // gauges alone.
            if (p_board != m_board_type)
            {
                return;
            }

            last_values[] last = LAST_VALUES[(int)p_board];
            m_sensor_data_mutex.WaitOne();
            // All MAX_NUM_SENSORS entries are copied, not just the range on display, so gauges
            // added later already hold the board's trip, guardband and limits.
            for (int i = 0; i < MAX_NUM_SENSORS; i++)
            {
                m_sensor_data[i].trip = last[i].trip;
                m_sensor_data[i].guardband = last[i].guardband;
                m_sensor_data[i].LL = last[i].LL;
                m_sensor_data[i].UL = last[i].UL;
            }
            m_sensor_data_mutex.ReleaseMutex();

            display_gauges();
        }

        private void save_sensor_names(BOARD_TYPE p_board)
        {
            // Only a board whose name boxes are on screen can have its names read back.
            if (m_displayed_board != p_board)
            {
                return;
            }

            foreach (Control box in panel_Names.Controls)
            {
                // Each box is named with its sensor index, so the text goes to that sensor's last
                // values.
                LAST_VALUES[(int)p_board][Int32.Parse(box.Name)].DisplayName = box.Text;
            }
        }

        private void change_displayed_range(int p_lower_step, int p_upper_step)
        {
            // Saves the gauges first, so the values of a gauge about to disappear are kept for
            // when it comes back.
            copy_current_settings_for_later_use();
            m_settings.lower_gauge_index += p_lower_step;
            m_settings.upper_gauge_index += p_upper_step;
            display_gauges();
        }

        // One linear gauge and name box for each sensor in the displayed range
        private void display_gauges()
        {
            last_values[] last = LAST_VALUES[(int)m_board_type];
            int count = m_settings.upper_gauge_index - m_settings.lower_gauge_index;
            // At least four columns are laid out: two gauges give 4 * 70 = 280 pixels with each
            // gauge 25 percent wide, and ten gauges give 700 pixels with each gauge 10 percent
            // wide.
            int columns = Math.Max(4, count);

            m_displayed_board = m_board_type;
            gaugeContainer_Main.LinearGauges.Clear();
            // Disposing a control also removes it from the panel, so the loop keeps removing the
            // first box until none are left.
            while (panel_Names.Controls.Count > 0)
            {
                panel_Names.Controls[0].Dispose();
            }
            ClientSize = new Size(columns * GAUGE_WIDTH, ClientSize.Height);

            for (int k = 0; k < count; k++)
            {
                int i = m_settings.lower_gauge_index + k;

                // The gauge is named with its sensor index, which update_gauges and
                // copy_current_settings_for_later_use parse back.
                LinearGauge gauge = gaugeContainer_Main.LinearGauges.Add(i.ToString());
                // The gauge library places gauges in percent of the container, so gauge k starts
                // at k / columns of the width.
                gauge.Location.X = k * 100F / columns;
                gauge.Size.Width = 100F / columns;
                gauge.Size.Height = 100F;

                LinearScale scale = gauge.Scales.Add("Default");
                scale.FillColor = Color.Gainsboro;
                scale.BorderColor = Color.DimGray;

                gauge.Pointers.Add("Raw").Type = LinearPointerType.Bar;
                gauge.Pointers.Add("Trip").Visible = last[i].trip_visible;
                gauge.Pointers.Add("Guardband").Visible = last[i].guardband_visible;
                LinearPointer aux1 = gauge.Pointers.Add("Aux1");
                aux1.Value = last[i].aux1;
                aux1.Visible = last[i].aux1_visible;
                LinearPointer aux2 = gauge.Pointers.Add("Aux2");
                aux2.Value = last[i].aux2;
                aux2.Visible = last[i].aux2_visible;

                TextBox name = new TextBox();
                name.Name = i.ToString();
                name.Text = last[i].DisplayName;
                // Names can be edited only on the custom boards; save_sensor_names reads them
                // back.
                name.ReadOnly = !is_custom(m_board_type);
                name.Bounds = new Rectangle(k * GAUGE_WIDTH + 2, 2, GAUGE_WIDTH - 4, 20);
                panel_Names.Controls.Add(name);
            }

            // Colours are applied after all gauges exist, then the gauges get their values and the
            // navigation buttons their states.
            GaugeAutoColor.AutoColor(gaugeContainer_Main, GaugeType.Linear, GaugeColorTheme.PaleGrey);
            update_gauges();
            determine_button_state();
        }

        // m_sensor_data onto the gauges on display
        private void update_gauges()
        {
            m_sensor_data_mutex.WaitOne();
            foreach (LinearGauge gauge in gaugeContainer_Main.LinearGauges)
            {
                sensor_data data = m_sensor_data[Int32.Parse(gauge.Name)];
                // Each gauge's scale follows its sensor's limits; with avg 600, trip 50 and
                // guardband 20, the Trip pointer sits at 550 and the Guardband pointer at 580.
                gauge.Scales[0].Minimum = data.LL;
                gauge.Scales[0].Maximum = data.UL;
                gauge.Pointers["Raw"].Value = data.raw;
                gauge.Pointers["Trip"].Value = data.avg - data.trip;
                gauge.Pointers["Guardband"].Value = data.avg - data.guardband;
            }
            m_sensor_data_mutex.ReleaseMutex();
            // Invalidate asks for a repaint, so the new pointer values show on screen.
            gaugeContainer_Main.Invalidate();
        }

        #endregion
    }
}
