/*
 * Drives the Board window and the main window through App as a user would. Each test prepares a
 * board file with TestBoard, opens App, then switches tabs, clicks, types into the name boxes or
 * answers file dialogs. Results are checked in three places: Form1's static fields, the windows'
 * controls read on the UI thread, and the text of the board file and of saved preference files.
 * Form1's statics outlive each window, so tests set values such as NUM_CUSTOM_SENSORS before App
 * starts and put back the ones App's constructor does not reset.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Dundas.Gauges.WinControl;
using Xunit;

namespace CapSensor.Tests
{
    // The Board window's jobs, run from the program's windows
    public class BoardWindowTests
    {
        /// <summary>
        /// There is one box per displayed gauge, in display order. A box's Name holds the sensor
        /// index and its Text the sensor's display name, which is how the range and name tests read
        /// them.
        /// </summary>
        private static Control[] name_boxes(App p_app)
        {
            return p_app.Do(() => p_app.Main_Control<Panel>("panel_Names").Controls.Cast<Control>().ToArray());
        }

        /// <summary>
        /// These are the sensor indexes of the shown range. For example, they read 0, 1, 2 after
        /// two presses of button_Add_High from a one-gauge start.
        /// </summary>
        private static string[] indexes(App p_app)
        {
            return p_app.Do(() => name_boxes(p_app).Select(c => c.Name).ToArray());
        }

        private static string[] names(App p_app)
        {
            return p_app.Do(() => name_boxes(p_app).Select(c => c.Text).ToArray());
        }

        private static bool navigation_shown(App p_app)
        {
            return p_app.Do(() => p_app.Main_Control<Panel>("panel_Navigation").Visible);
        }

        /// <summary>
        /// Single throws unless the board file has exactly one line starting with "vdd", so a
        /// duplicated or lost power line fails the test.
        /// </summary>
        private static string vdd(string p_board)
        {
            return File.ReadAllLines(p_board).Single(l => l.StartsWith("vdd"));
        }

        [Fact]
        public void Clicking_a_PICDem_area_lights_it_selects_its_board_and_shows_its_gauges()
        {
            TestBoard.None();
            using (App app = new App())
            {
                GaugeContainer wheel = app.Board_Control<GaugeContainer>("gaugeContainer_Circular");
                GaugeContainer keypad = app.Board_Control<GaugeContainer>("gaugeContainer_Keypad");

                app.Click(wheel);

                // Clicking the circular picture makes WHEEL the board type and builds four name
                // boxes. The slider clicked later gives seven.
                Assert.Equal(Form1.BOARD_TYPE.WHEEL, Form1.m_board_type);
                Assert.Equal(4, names(app).Length);
                // The clicked area's indicator turns on while the keypad's stays off. After the
                // slider click the wheel's indicator goes off again, so only one area is lit at a
                // time.
                Assert.Equal(Communication.ON, wheel.StateIndicators[8].Value);
                Assert.Equal(Communication.OFF, keypad.StateIndicators[10].Value);

                app.Click(app.Board_Control<GaugeContainer>("gaugeContainer_IO_Slider"));

                Assert.Equal(Form1.BOARD_TYPE.SLIDER, Form1.m_board_type);
                Assert.Equal(7, names(app).Length);
                Assert.Equal(Communication.OFF, wheel.StateIndicators[8].Value);
            }
        }

        [Fact]
        public void Changing_tabs_selects_device_board_power_and_navigation_and_keeps_custom_names()
        {
            string board = TestBoard.Plain(20);
            Form1.NUM_CUSTOM_SENSORS = 3;
            // With PKSA power off, the custom tab leaves the board on external supply ("vdd
            // external"). Switching to the BUTTON_4 tab at index 1 still sets "vdd 5.0".
            Form1.m_pksa_should_power_the_device = false;
            using (App app = new App())
            {
                app.Select_Tab(2);
                Assert.Equal(Form1.BOARD_TYPE.CUSTOM, Form1.m_board_type);
                Assert.Equal("PKSA", Form1.m_device_type);
                Assert.Equal("vdd external", vdd(board));
                Assert.True(navigation_shown(app));
                // Names are editable only on the custom tabs; on BUTTON_4 the first box is
                // read-only.
                Assert.False(app.Do(() => ((TextBox)name_boxes(app)[0]).ReadOnly));
                app.Do(() => name_boxes(app)[0].Text = "Lid");

                app.Select_Tab(3);
                Assert.Equal(Form1.BOARD_TYPE.AMAD_CALCULATOR, Form1.m_board_type);
                Assert.Equal("USB", Form1.m_device_type);
                Assert.False(navigation_shown(app));
                // The AMAD calculator tab shows all 20 of the board's sensors, not the three set
                // for the custom tab.
                Assert.Equal(20, names(app).Length);
                // Leaving a custom tab keeps its typed name in m_custom_last_values or
                // m_custom_amad_last_values, and returning to tab 2 shows just "Lid" again.
                Assert.Equal("Lid", Form1.m_custom_last_values[0].DisplayName);

                app.Select_Tab(4);
                Assert.Equal(Form1.BOARD_TYPE.AMAD_CUSTOM, Form1.m_board_type);
                Assert.True(navigation_shown(app));
                app.Do(() => name_boxes(app)[0].Text = "Knob");

                app.Select_Tab(1);
                Assert.Equal(Form1.BOARD_TYPE.BUTTON_4, Form1.m_board_type);
                Assert.Equal("PKSA", Form1.m_device_type);
                Assert.Equal("vdd 5.0", vdd(board));
                Assert.False(navigation_shown(app));
                Assert.True(app.Do(() => ((TextBox)name_boxes(app)[0]).ReadOnly));
                Assert.Equal("Knob", Form1.m_custom_amad_last_values[0].DisplayName);

                app.Select_Tab(2);
                Assert.Equal(new[] { "Lid" }, names(app));
            }
            // Set back because App's constructor does not reset this static field.
            Form1.m_pksa_should_power_the_device = true;
        }

        [Fact]
        public void Navigation_buttons_move_the_displayed_range_only_within_the_sensors()
        {
            TestBoard.None();
            Form1.NUM_CUSTOM_SENSORS = 3;
            using (App app = new App())
            {
                app.Select_Tab(2);
                Button add_low = app.Main_Control<Button>("button_Add_Low");
                Button remove_low = app.Main_Control<Button>("button_Remove_Low");
                Button add_high = app.Main_Control<Button>("button_Add_High");
                // The custom tab starts with one gauge at sensor 0, so nothing can be added below
                // it or removed from its low end.
                Assert.False(app.Do(() => add_low.Enabled || remove_low.Enabled));

                app.Click(add_high);
                app.Click(add_high);
                // Two presses of add_high grow the range to all three sensors, and add_high then
                // disables because index 2 is the last.
                Assert.Equal(new[] { "0", "1", "2" }, indexes(app));
                Assert.False(app.Do(() => add_high.Enabled));

                app.Click(remove_low);
                // Dropping the low end leaves 1 and 2. add_low is enabled again to bring 0 back,
                // while add_high stays off at the top.
                Assert.Equal(new[] { "1", "2" }, indexes(app));
                Assert.True(app.Do(() => add_low.Enabled && add_high.Enabled == false));
            }
        }

        [Fact]
        public void Custom_slave_address_takes_even_values_only_and_shows_one_gauge_again()
        {
            string board = TestBoard.Plain(4);
            Form1.NUM_CUSTOM_SENSORS = 3;
            using (App app = new App())
            {
                app.Select_Tab(2);
                // Widening to two gauges first shows that the address change puts the display back
                // to one gauge.
                app.Click(app.Main_Control<Button>("button_Add_High"));
                Assert.Equal(2, names(app).Length);

                NumericUpDown address = app.Board_Control<NumericUpDown>("numericUpDown_Slave_Addr");
                app.Do(() => address.Value = 0x45);

                // An odd address is rounded down to the even one, 0x45 to 0x44, and copied to both
                // CUSTOM_SLAVE_ADDRESS and m_settings.slave_addr.
                Assert.Equal(0x44, app.Do(() => address.Value));
                Assert.Equal(0x44, Form1.CUSTOM_SLAVE_ADDRESS);
                Assert.Equal(0x44, Form1.m_settings.slave_addr);
                Assert.Single(names(app));

                CheckBox power = app.Board_Control<CheckBox>("checkBox_pksa_supply_power");
                // Each click on the check box toggles PKSA power, and the board file's vdd line
                // follows it at once.
                app.Click(power, 0.1F);
                Assert.False(Form1.m_pksa_should_power_the_device);
                Assert.Equal("vdd external", vdd(board));
                app.Click(power, 0.1F);
                Assert.True(Form1.m_pksa_should_power_the_device);
                Assert.Equal("vdd 5.0", vdd(board));
            }
        }

        [Fact]
        public void Custom_setting_is_saved_and_opened_again_with_its_names_range_and_trips()
        {
            // All 16 sensors start with the same entry, "600 620 99 9", so an entry the program
            // rewrites stands out from one it leaves alone.
            string board = TestBoard.Use(16, i => "600 620 99 9");
            string file = Path.Combine(TestBoard.Folder, "lid.cpf");
            using (App app = new App())
            {
                app.Select_Tab(2);
                // The program takes the custom sensor count from the board, so the tab is used
                // only once the count reaches 16.
                Assert.True(app.Wait(() => Form1.NUM_CUSTOM_SENSORS == 16));
                app.Click(app.Main_Control<Button>("button_Add_High"));
                app.Do(() => name_boxes(app)[0].Text = "Top");
                app.Do(() => name_boxes(app)[1].Text = "Lid");

                // Start is used instead of Do because the menu item opens a modal save dialog.
                // Answer then types the file name into it from the test thread.
                app.Start(() => app.Board_Control<ToolStripMenuItem>("saveCustomSettingToolStripMenuItem").PerformClick());
                app.Answer("Save Preference File", Path.GetFileName(file));
                Assert.Contains("Total_Num_Sensors      :   16", File.ReadAllText(file));

                // The range and names are changed before opening, so the later asserts show they
                // come from the file and not from the window's leftover state.
                app.Click(app.Main_Control<Button>("button_Remove_High"));
                app.Do(() => name_boxes(app)[0].Text = "Base");
                Assert.Equal(new[] { "Base" }, names(app));

                app.Start(() => app.Board_Control<ToolStripMenuItem>("openCustomSettingToolStripMenuItem").PerformClick());
                app.Answer("Open", Path.GetFileName(file));

                Assert.Equal(new[] { "Top", "Lid" }, names(app));
                // After opening, entries 13 and 11 carry 50 and 20 written by the program, while
                // entry 12 keeps the 99 and 9 given by Use.
                Assert.Equal(new[] { "13", "600", "620", "50", "20" }, TestBoard.Line(board, 13));
                Assert.Equal(new[] { "11", "600", "620", "50", "20" }, TestBoard.Line(board, 11));
                Assert.Equal(new[] { "12", "600", "620", "99", "9" }, TestBoard.Line(board, 12));
            }
        }

        [Fact]
        public void Mt2_custom_group_is_applied_saved_opened_and_read_back_from_the_firmware()
        {
            string board = TestBoard.Plain(10);
            string file = Path.Combine(TestBoard.Folder, "knobs.mt2");
            using (App app = new App())
            {
                app.Select_Tab(4);
                NumericUpDown count = app.Board_Control<NumericUpDown>("numericUpDown_Sensor_Count");
                MaskedTextBox ids = app.Board_Control<MaskedTextBox>("maskedTextBox_SensorID");
                Button apply = app.Board_Control<Button>("button_Custom_MT2_Apply");

                app.Do(() => count.Value = 3);
                // The mask gets one two-character hex group per sensor, so a count of 3 gives "AA
                // AA AA" and "010407" fills it as 01 04 07.
                Assert.Equal("AA AA AA", app.Do(() => ids.Mask));
                app.Do(() => ids.Text = "010407");

                // Apply shows a modal message box, so it is started without waiting, and Message
                // reads the box and closes it.
                app.Start(() => apply.PerformClick());
                Assert.Equal("Custom configuration written to firmware and verified", app.Message());
                // The board file holds the written group as hex bytes, and NUM_AMAD_CUSTOM_SENSORS
                // follows the group's size.
                Assert.Contains("group 0x01 0x04 0x07", File.ReadAllLines(board));
                Assert.Equal(3, Form1.NUM_AMAD_CUSTOM_SENSORS);

                app.Start(() => app.Board_Control<ToolStripMenuItem>("toolStripMenuItem_Custom_MT2_Save").PerformClick());
                app.Answer("Save Preference File", Path.GetFileName(file));
                Assert.Contains("Sensor_Indices         : 01 04 07", File.ReadAllText(file));

                // Removing the group line shows that opening the .mt2 file writes the group to the
                // firmware again.
                File.WriteAllLines(board, File.ReadAllLines(board).Where(l => !l.StartsWith("group")));
                app.Start(() => app.Board_Control<ToolStripMenuItem>("toolStripMenuItem_Custom_MT2_Open").PerformClick());
                app.Answer("Open", Path.GetFileName(file));
                Assert.Equal("Custom configuration written to firmware and verified", app.Message());
                Assert.Contains("group 0x01 0x04 0x07", File.ReadAllLines(board));

                // The group is replaced in the board file directly. Reading the configuration then
                // brings the count and ids back from the board as 2 and "02 05".
                File.WriteAllLines(board, File.ReadAllLines(board).Where(l => !l.StartsWith("group")).Concat(new[] { "group 0x02 0x05" }));
                app.Do(() => app.Board_Control<ToolStripMenuItem>("readCurrentFirmwareConfigurationToolStripMenuItem").PerformClick());
                Assert.Equal(2, app.Do(() => count.Value));
                Assert.Equal("02 05", app.Do(() => ids.Text));

                app.Do(() => count.Value = 3);
                // Only two ids are given for a count of three, and both the written group and the
                // custom count follow the ids typed: 0x01 0x04 and 2.
                app.Do(() => ids.Text = "0104");
                app.Start(() => apply.PerformClick());
                Assert.Equal("Custom configuration written to firmware and verified", app.Message());
                Assert.Contains("group 0x01 0x04", File.ReadAllLines(board));
                Assert.Equal(2, Form1.NUM_AMAD_CUSTOM_SENSORS);
                app.Start(() => app.Board_Control<ToolStripMenuItem>("toolStripMenuItem_Custom_MT2_Save").PerformClick());
                app.Answer("Save Preference File", "two.mt2");
                Assert.Contains("Total_Num_Sensors      :   2", File.ReadAllText(Path.Combine(TestBoard.Folder, "two.mt2")));

                // ZZ is not hex, so applying fails and the firmware keeps its previous group.
                // Saving also refuses, with the 00-FF message.
                app.Do(() => ids.Text = "01ZZ07");
                app.Start(() => apply.PerformClick());
                Assert.Equal("Error creating custom configuration", app.Message());
                Assert.Contains("group 0x01 0x04", File.ReadAllLines(board));
                app.Start(() => app.Board_Control<ToolStripMenuItem>("toolStripMenuItem_Custom_MT2_Save").PerformClick());
                Assert.Equal("Error: sensor id's are hex, 00-FF", app.Message());

                app.Do(() => ids.Text = "0104");
                // With no board, the same valid ids still fail to apply.
                TestBoard.None();
                app.Start(() => apply.PerformClick());
                Assert.Equal("Error creating custom configuration", app.Message());
            }
        }
    }
}
