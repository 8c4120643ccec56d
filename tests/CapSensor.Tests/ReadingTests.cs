/*
 * Tests that write a board file with TestBoard, start the program with App, then change that file
 * while it runs and check that the gauges, status text and static fields of Form1 follow. Each
 * test makes a fresh board before creating App, and disposes App at the end of its using block.
 * Expected states are awaited with app.Wait rather than asserted at once, because the program
 * picks up file changes on its own.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Dundas.Gauges.WinControl;
using Xunit;

namespace CapSensor.Tests
{
    // Looking for the board and reading it, as the running program does
    public class ReadingTests
    {
        /// <summary>
        /// Reads the "Raw" pointer of linear gauge p_gauge on gaugeContainer_Main, with the read
        /// wrapped in p_app.Do.
        /// </summary>
        private static double raw_pointer(App p_app, int p_gauge)
        {
            return p_app.Do(() => p_app.Main_Control<GaugeContainer>("gaugeContainer_Main").LinearGauges[p_gauge].Pointers["Raw"].Value);
        }

        private static void set_raw(string p_board, int p_sensor, int p_raw)
        {
            // Rewrites the whole file, replacing only the line for p_sensor. For example,
            // set_raw(board, 3, 600) turns "3 690 700 50 20" into "3 600 700 50 20". The space
            // after the index keeps sensor 1 from also matching the line for 19.
            File.WriteAllLines(p_board, File.ReadAllLines(p_board).Select(l => l.StartsWith(p_sensor + " ") ? p_sensor + " " + p_raw + " 700 50 20" : l));
        }

        [Fact]
        public void Found_keypad_gauges_and_buttons_follow_the_board()
        {
            string board = TestBoard.Use(12, i => "690 700 50 20");
            using (App app = new App())
            {
                GaugeContainer keypad = app.Board_Control<GaugeContainer>("gaugeContainer_Keypad");
                Assert.True(app.Wait(() => app.Status() == "Board found"));
                // Sensor 3's raw value shows on gauge 2 and on keypad indicator 2.
                Assert.True(app.Wait(() => raw_pointer(app, 2) == 690));
                Assert.Equal(Communication.OFF, keypad.StateIndicators[2].Value);

                set_raw(board, 3, 600);

                // Raw drops from 690 to 600, below the average of 700, and the test expects that
                // to turn on indicator 2 only.
                Assert.True(app.Wait(() => raw_pointer(app, 2) == 600));
                Assert.True(app.Wait(() => keypad.StateIndicators[2].Value == Communication.ON));
                Assert.Equal(Communication.OFF, keypad.StateIndicators[1].Value);
            }
        }

        [Fact]
        public void Mt2_buttons_light_by_touch_bit_and_the_slider_by_its_position()
        {
            string board = TestBoard.Use(20, i => "690 700 50 20");
            using (App app = new App())
            {
                app.Select_Tab(3);
                GaugeContainer calculator = app.Board_Control<GaugeContainer>("gaugeContainer_AMAD_Calculator");
                set_raw(board, 19, 600);
                Assert.True(app.Wait(() => calculator.StateIndicators[19].Value == Communication.ON));
                Assert.Equal(Communication.OFF, calculator.StateIndicators[18].Value);

                GaugeContainer slider = app.Board_Control<GaugeContainer>("gaugeContainer_AMAD_Slider");
                // The slider is clicked first, and then sensor 1 at 600 is expected to light
                // slider indicator 9 rather than 1.
                app.Click(slider);
                set_raw(board, 1, 600);
                Assert.True(app.Wait(() => slider.StateIndicators[9].Value == Communication.ON));
                Assert.Equal(Communication.OFF, slider.StateIndicators[1].Value);
            }
        }

        [Fact]
        public void Missing_board_is_reported_and_found_once_it_is_there()
        {
            string board = TestBoard.Plain(12);
            // PICKITS_BOARD still names the moved file, so the program finds no board until the
            // file is moved back.
            File.Move(board, board + ".away");
            using (App app = new App())
            {
                Assert.True(app.Wait(() => app.Status() == "No board found"));
                Assert.False(Form1.m_sensor_is_attached);

                File.Move(board + ".away", board);

                Assert.True(app.Wait(() => app.Status() == "Board found"));
                Assert.True(Form1.m_sensor_is_attached);
            }
        }

        [Fact]
        public void Custom_board_count_read_from_the_board_becomes_its_sensor_count()
        {
            // Six lines, "0 600 620 50 20" through "5 605 625 50 20".
            TestBoard.Plain(6);
            using (App app = new App())
            {
                app.Select_Tab(2);

                Assert.True(app.Wait(() => app.Board_Control<Label>("label_Sensors").Text == "6"));
                Assert.Equal(6, Form1.NUM_CUSTOM_SENSORS);
                Assert.True(app.Do(() => app.Main_Control<Button>("button_Add_High").Enabled));
            }
        }
    }
}
