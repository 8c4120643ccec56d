/*
 * Calls Communication's static read, write and preference methods directly, without windows,
 * against board files prepared by TestBoard, and checks the results in Form1's static fields. Each
 * test picks a board type and loads its default settings through select before calling
 * Communication. Fields a test changes beyond those defaults are set back at its end.
 */
using Xunit;

namespace CapSensor.Tests
{
    public class CommunicationTests
    {
        /// <summary>
        /// The defaults depend on the board type, so the type is set first.
        /// </summary>
        private static void select(Form1.BOARD_TYPE p_board)
        {
            Form1.m_board_type = p_board;
            Form1.set_settings_to_default_values();
        }

        [Fact]
        public void Keypad_reads_raw_and_average_of_sensors_1_to_10()
        {
            // Sensor i gets raw 1000+i and average 300+i. So m_sensor_data[0] holds sensor 1
            // (1001, 301) and m_sensor_data[9] holds sensor 10 (1010, 310).
            TestBoard.Use(12, i => (1000 + i) + " " + (300 + i) + " 50 20");
            select(Form1.BOARD_TYPE.KEYPAD);

            Assert.True(Communication.read_sensor_data());

            Assert.Equal(1001, Form1.m_sensor_data[0].raw);
            Assert.Equal(301, Form1.m_sensor_data[0].avg);
            Assert.Equal(1010, Form1.m_sensor_data[9].raw);
            Assert.Equal(310, Form1.m_sensor_data[9].avg);
        }

        [Fact]
        public void Mt2_board_reads_every_sensor_and_its_touch_bits()
        {
            // All 20 sensors average 700 and have trip 40+i. Only sensor 17 reads far below its
            // average (500, against 690 for the rest), and only its bit, 1 << 17, is expected in
            // button_touch. Index 17 is sensor 17 itself here, with no offset of one as on the
            // keypad.
            TestBoard.Use(20, i => (i == 17 ? "500" : "690") + " 700 " + (40 + i) + " 10");
            select(Form1.BOARD_TYPE.AMAD_CALCULATOR);

            Assert.True(Communication.read_sensor_data());

            Assert.Equal(500, Form1.m_sensor_data[17].raw);
            Assert.Equal(700, Form1.m_sensor_data[19].avg);
            // The trip of sensor 19 is 40 + 19 = 59.
            Assert.Equal(59, Form1.m_sensor_data[19].trip);
            Assert.Equal(1u << 17, Form1.m_detect_info.button_touch);
        }

        [Fact]
        public void Read_fails_without_a_board()
        {
            TestBoard.None();
            select(Form1.BOARD_TYPE.KEYPAD);

            Assert.False(Communication.read_sensor_data());
        }

        [Fact]
        public void Trip_and_guardband_write_is_read_back_and_verified()
        {
            string board = TestBoard.Plain(16);
            select(Form1.BOARD_TYPE.KEYPAD);

            Assert.True(Communication.WriteTripGuardband(0x42, 5, 0x1234, 77));

            // 0x1234 appears in entry 5 as decimal 4660, and 77 as it is.
            Assert.Equal(new[] { "5", "605", "625", "4660", "77" }, TestBoard.Line(board, 5));
        }

        [Fact]
        public void Trip_and_guardband_write_fails_without_a_board()
        {
            TestBoard.None();
            select(Form1.BOARD_TYPE.KEYPAD);

            Assert.False(Communication.WriteTripGuardband(0x42, 5, 60, 20));
        }

        [Fact]
        public void Preference_file_keeps_options_and_the_last_values_of_shown_boards()
        {
            TestBoard.None();
            select(Form1.BOARD_TYPE.KEYPAD);
            Form1.m_settings.enable_polling = false;
            Form1.m_use_default_trip_and_guardband = true;
            Form1.m_first_time_displayed.keypad = false;
            Form1.m_keypad_last_values[3].trip = 77;
            Form1.m_keypad_last_values[3].aux2_visible = true;
            Form1.m_keypad_last_values[3].UL = 900;
            Form1.m_first_time_displayed.custom = false;
            Form1.NUM_CUSTOM_SENSORS = 2;
            Form1.CUSTOM_SLAVE_ADDRESS = 0x5A;
            Form1.m_custom_last_values[1].DisplayName = "Lid";

            // The values are written, then overwritten, then read back, so each assert shows that
            // the file restored the value rather than the field keeping it.
            Assert.True(Communication.create_preference_file());
            Form1.m_settings.enable_polling = true;
            Form1.m_use_default_trip_and_guardband = false;
            Form1.m_keypad_last_values[3] = new Form1.last_values();
            Form1.m_custom_last_values[1].DisplayName = "";
            Form1.CUSTOM_SLAVE_ADDRESS = 0x42;
            Assert.True(Communication.read_preference_file());

            Assert.False(Form1.m_settings.enable_polling);
            Assert.True(Form1.m_use_default_trip_and_guardband);
            Assert.Equal(77, Form1.m_keypad_last_values[3].trip);
            Assert.True(Form1.m_keypad_last_values[3].aux2_visible);
            Assert.Equal(900, Form1.m_keypad_last_values[3].UL);
            Assert.Equal("Lid", Form1.m_custom_last_values[1].DisplayName);
            Assert.Equal(0x5A, Form1.CUSTOM_SLAVE_ADDRESS);
            // Static fields shared with other tests are set back to the values App starts from.
            Form1.m_use_default_trip_and_guardband = false;
            Form1.m_settings.enable_polling = true;
        }

        [Fact]
        public void Reading_preferences_puts_bad_settings_back_to_the_board_defaults()
        {
            TestBoard.None();
            select(Form1.BOARD_TYPE.SLIDER);
            Assert.True(Communication.create_preference_file());
            // The count and start index are put out of range after the file is written. After the
            // read they match the slider's seven-gauge range again, 0 to 7.
            Form1.m_settings.num_gauges = 99;
            Form1.m_settings.lower_gauge_index = 5;

            Assert.True(Communication.read_preference_file());

            Assert.Equal(7, Form1.m_settings.num_gauges);
            Assert.Equal(0, Form1.m_settings.lower_gauge_index);
            Assert.Equal(7, Form1.m_settings.upper_gauge_index);
        }
    }
}
