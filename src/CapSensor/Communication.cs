using System;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;

namespace CapSensor
{
    class Communication
    {
        #region Constants

        //Fixed slave address for touch detecting PIC16LF753, used for SLIDER and KEYPAD
        public const byte TOUCH_SENSOR_SLAVE_ADDR = 0x42;

        public const int ON     = 75;
        public const int OFF    = 25;

        private const string PREFERENCE_FILE      = "settings.pff";

        #endregion

        #region Public Methods

        public static int translate_display_index_to_board_index(int p_display_index)
        {
            int     board_index = 0;

            switch(Form1.m_board_type)
            {
                case (Form1.BOARD_TYPE.WHEEL):
                case (Form1.BOARD_TYPE.BUTTON_4):
                case (Form1.BOARD_TYPE.CUSTOM):
                case (Form1.BOARD_TYPE.AMAD_GAMEPAD):
                    switch(p_display_index)
                    {
                        case 0: board_index = 13; break;
                        case 1: board_index = 11; break;
                        case 2: board_index = 12; break;
                        case 3: board_index = 14; break;
                    }
                    break;

                case(Form1.BOARD_TYPE.AMAD_CALCULATOR):
                    board_index = p_display_index;
                    break;

                case (Form1.BOARD_TYPE.AMAD_CUSTOM):
                    board_index = p_display_index;
                    break;

                case (Form1.BOARD_TYPE.AMAD_SLIDER):
                switch(p_display_index)
                {
                    case 0: board_index = 9; break;
                    case 1: board_index = 10; break;
                    case 2: board_index = 15; break;
                }
                break;

                case (Form1.BOARD_TYPE.KEYPAD):
                    board_index = p_display_index + 1;
                    break;

                case (Form1.BOARD_TYPE.SLIDER):
                    if (p_display_index == 0)
                    {
                        board_index = 0;
                    }
                    else
                    {
                        board_index = p_display_index + 10;
                    }
                    break;
            }
            
            return(board_index);
        }

        public static bool read_sensor_data()
        {
            //Delta Counts are 2 bytes each
            byte[]      custom_raw_buf_array = new byte[4];
            byte[]      data_count_array = new byte[Form1.m_settings.num_gauges * 4];

            //Need to reset to zero at each cycle
            byte           num_avg_bytes = 0;
            byte           index = 0;
            byte           num_gauges = 0;
            byte           start_index = 0;

            ushort[]    raw      = new ushort[16];
            ushort[]    avg      = new ushort[16];
            ushort[]    trip     = new ushort[16];
            ushort[]    guardband = new ushort[16];
            //xpos,ypos,rotation,action,speed
            byte[] knob_readings = new byte[5];

            // Reset to 0 since read has multiple return points
            Array.Clear(data_count_array, 0, data_count_array.Length);

            #region Set Values For Start_Index And Num_Sensors

            switch (Form1.m_board_type)
            {
                case (Form1.BOARD_TYPE.WHEEL):
                case (Form1.BOARD_TYPE.BUTTON_4):
                    {
                        start_index = 0;
                        num_gauges   = (byte)(Form1.m_settings.num_gauges);
                    }
                    break;

                case (Form1.BOARD_TYPE.CUSTOM):
                    {
                        start_index = (byte)(Form1.m_settings.lower_gauge_index);
                        num_gauges   = (byte)(Form1.m_settings.upper_gauge_index - Form1.m_settings.lower_gauge_index);

                        //This should never happen, but in case of communication-errors, this could occur
                        if (num_gauges > Form1.m_settings.num_gauges)
                            return false;
                    }
                    break;

                case (Form1.BOARD_TYPE.KEYPAD):
                    {
                        //Note that we skip d0, a0, and d1 (start_index = 1)
                        start_index = 1;
                        num_gauges   = (byte)(Form1.m_settings.num_gauges);
                    }
                    break;

                case (Form1.BOARD_TYPE.SLIDER):
                    {
                        //Need to read both the touch board and the pickit-s board
                        if (ReadRawAvg(Form1.m_settings.slave_addr, 0, 1, ref custom_raw_buf_array) == false)
                        {
                            reset_pksa();
                            return false;
                        }
                        
                        //Ignore the first gauge
                        //Note that we skip d0, d1, and d2 (start_index = 11)
                        start_index = 11;
                        num_gauges   = (byte)(Form1.m_settings.num_gauges - 1);
                    }
                    break;
                case (Form1.BOARD_TYPE.AMAD_GAMEPAD):
                    {
                        start_index = 0x82; //SNAPSENS+EXTENDSENS
                        num_gauges = (byte)(Form1.m_settings.num_gauges);
                    }

                    break;
                case (Form1.BOARD_TYPE.AMAD_CALCULATOR):
                    {
                        start_index = 0x83;     //SNAPSENS+EXTENDSENS+SLIDERSENS
                        num_gauges = (byte)(Form1.m_settings.num_gauges);
                    }
                    break;
                case (Form1.BOARD_TYPE.AMAD_SLIDER):
                    {
                        start_index = 0x84;     //SNAPSENS
                        num_gauges = (byte)(Form1.m_settings.num_gauges);
                    }
                    break;

                case (Form1.BOARD_TYPE.AMAD_CUSTOM):
                    {
                        start_index = 0x80;
                        num_gauges = (byte)(Form1.m_settings.num_gauges);
                    }
                    break;
                    
            }
                   
            #endregion

            #region Read Board

            switch (Form1.m_board_type)
            {
                case (Form1.BOARD_TYPE.AMAD_GAMEPAD):
                case (Form1.BOARD_TYPE.AMAD_CALCULATOR):
                case (Form1.BOARD_TYPE.AMAD_SLIDER):
                case (Form1.BOARD_TYPE.AMAD_CUSTOM):
                    {
                        if (PICkitS.mTouch2.Get_Sensor_Data(start_index, num_gauges, 
                            ref raw, ref avg, ref trip, ref guardband, ref knob_readings) == false)
                        {
                            return false;
                        }                        
                    }                  
                    break;

                default:
                    //Store data in a local buffer until nothing can go wrong anymore
                    if (ReadRawAvg(Form1.m_settings.slave_addr, start_index, num_gauges, ref data_count_array) == false)
                    {
                        reset_pksa();
                        return false;
                    }
                    break;
            }            

            #endregion

            //Update the cached values if everything went well
            Form1.m_sensor_data_mutex.WaitOne();

            switch (Form1.m_board_type)
            {
                case (Form1.BOARD_TYPE.AMAD_GAMEPAD):
                case (Form1.BOARD_TYPE.AMAD_CALCULATOR):
                case (Form1.BOARD_TYPE.AMAD_SLIDER):
                case (Form1.BOARD_TYPE.AMAD_CUSTOM):
                    index = 0;
                    for (; index < num_gauges; index++)
                    {
                        Form1.m_sensor_data[index].raw = raw[index];
                        Form1.m_sensor_data[index].avg = avg[index];
                        Form1.m_sensor_data[index].trip = trip[index];
                        Form1.m_sensor_data[index].guardband = guardband[index];
                    }

                    Form1.m_detect_info.button_touch= (uint)(knob_readings[0] + (knob_readings[1] << 8) 
                                            + (knob_readings[2] << 16) + (knob_readings[3] << 24));

                    Form1.m_detect_info.slider_value = knob_readings[4];

                    break;

                case (Form1.BOARD_TYPE.WHEEL):
                case (Form1.BOARD_TYPE.KEYPAD):
                case (Form1.BOARD_TYPE.BUTTON_4):

                    index = 0;
                    for (; index < (num_gauges * 2);
                            index += 2)
                    {
                        Form1.m_sensor_data[index / 2].raw 
                            = (ushort)(data_count_array[index + 1] + (data_count_array[index] << 8));
                    }
                    
                    num_avg_bytes = index;   //Should match num_gauges * 2
                    
                    index = 0;
                    for (; index < (num_gauges * 2);
                            index += 2)
                    {
                        Form1.m_sensor_data[index / 2].avg 
                            = (ushort)(data_count_array[index + num_avg_bytes + 1] 
                                    + (data_count_array[index + num_avg_bytes] << 8));
                    }

                    break;

                case (Form1.BOARD_TYPE.CUSTOM):

                    index = 0;
                    for (; index < (num_gauges * 2);
                            index += 2)
                    {
                        Form1.m_sensor_data[(index / 2) + start_index].raw 
                            = (ushort)(data_count_array[index + 1] + (data_count_array[index] << 8));
                    }

                    num_avg_bytes = index;   //Should be num_gauges*2
                    
                    index = 0;
                    for (; index < (num_gauges * 2);
                            index += 2)
                    {
                        Form1.m_sensor_data[(index / 2) + start_index].avg 
                            = (ushort)(data_count_array[index + num_avg_bytes + 1] 
                                + (data_count_array[index + num_avg_bytes] << 8));
                    }

                    break;

                case (Form1.BOARD_TYPE.SLIDER):
                    //Slider must combine actual pad data with value from touch board
                    Form1.m_sensor_data[0].raw = (ushort)(custom_raw_buf_array[1] 
                                            + (custom_raw_buf_array[0] << 8));
                    Form1.m_sensor_data[0].avg = (ushort)(custom_raw_buf_array[3] 
                                            + (custom_raw_buf_array[2] << 8));

                    //num_gauges = 6
                    //Read in 12 bytes(6 sensors * 2 bytes per sensor)
                    index = 2;
                    for (; index <= 12;
                            index += 2)
                    {
                        Form1.m_sensor_data[index / 2].raw 
                            = (ushort)(data_count_array[index - 1] + (data_count_array[index - 2] << 8));
                    }
                    
                    num_avg_bytes = 12;
                    index = 2;
                    for (; index <= 12;
                            index += 2)
                    {
                        Form1.m_sensor_data[index / 2].avg 
                            = (ushort)(data_count_array[index + num_avg_bytes - 1] 
                                    + (data_count_array[index + num_avg_bytes - 2] << 8));
                    }

                    break;
            }

            Form1.m_sensor_data_mutex.ReleaseMutex();

            return true;
        }

        private static void perform_sanity_check_on_settings()
        {
            if ((Form1.m_settings.num_gauges > Form1.MAX_NUM_SENSORS) || 
                        (Form1.m_settings.num_gauges < Form1.MIN_NUM_SENSORS))
            {
                Form1.set_settings_to_default_values();
                return;
            }

            if ((Form1.m_settings.lower_gauge_index) > (Form1.m_settings.upper_gauge_index - 1))
            {
                Form1.set_settings_to_default_values();
                return;
            }

            if ((Form1.m_settings.upper_gauge_index - Form1.m_settings.lower_gauge_index) < 1)
            {
                Form1.set_settings_to_default_values();
                return;
            }

            if ((Form1.m_settings.gauge_lower_limit) >= Form1.m_settings.gauge_upper_limit)
            {
                Form1.set_settings_to_default_values();
                return;
            }

            //Check for garbage values
            if (Form1.m_settings.upper_gauge_index > Form1.m_settings.num_gauges)
            {
                Form1.set_settings_to_default_values();
                return;
            }
            if (Form1.m_settings.lower_gauge_index < 0)
            {
                Form1.set_settings_to_default_values();
                return;
            }
            if (Form1.m_settings.upper_gauge_index < Form1.MIN_NUM_SENSORS)
            {
                Form1.set_settings_to_default_values();
                return;
            }
            if (Form1.m_settings.gauge_lower_limit < 0)
            {
                Form1.set_settings_to_default_values();
                return;
            }
            if (Form1.m_settings.gauge_upper_limit < Form1.MIN_NUM_SENSORS)
            {
                Form1.set_settings_to_default_values();
                return;
            }

            return;
        }

        public static bool create_custom_preference_file()
        {
            bool    done         = true;

            SaveFileDialog saveFiledialog1  = new SaveFileDialog();

            saveFiledialog1.Filter = "Custom Preference File (*.cpf)|*.cpf";
            saveFiledialog1.Title = "Save Preference File";
            String directory = System.IO.Directory.GetCurrentDirectory();
            saveFiledialog1.InitialDirectory = directory;
            saveFiledialog1.RestoreDirectory = true;
            saveFiledialog1.ShowDialog();
                                                                  
            if (saveFiledialog1.FileName != "")
            {
                String  line         = "";

                DateTime date_Time = DateTime.Now;
                String date = date_Time.ToLongDateString();
                String time = date_Time.ToLongTimeString();

                StreamWriter sr = null;

                try
                {
                    sr = File.CreateText(saveFiledialog1.FileName);

                    line = string.Format("; Custom Preference File For mTouch Diagnostic Tool");
                    sr.WriteLine(line);

                    sr.WriteLine("; Updated: " + date + "   " + time + "");
                    line = string.Format("; Filename:  {0}\n", saveFiledialog1.FileName);
                    sr.WriteLine(line);

                    line = "\nWARNING:  DO NOT EDIT THIS FILE!\n";
                    sr.WriteLine(line);

                    line = string.Format("Slave_Address(Hex)     :   {0:X2}", Form1.CUSTOM_SLAVE_ADDRESS);
                    sr.WriteLine(line);

                    //If there are more than 32 sensors on the board, the peramter is not applicable because
                    //...the index and slave get sent in one data packet
                    if (Form1.NUM_CUSTOM_SENSORS > Form1.MAX_NUM_SENSORS)
                    {
                        String  message;

                        message = string.Format("Error: Number of custom sensors is greater than {0}." +
                                        "\n\nCustom sensor count has been reset to 1.", Form1.MAX_NUM_SENSORS);
                        System.Windows.Forms.MessageBox.Show(message);
                        Form1.NUM_CUSTOM_SENSORS = 1;
                    }
                    line = string.Format("Total_Num_Sensors      :   {0}", Form1.NUM_CUSTOM_SENSORS);
                    sr.WriteLine(line);

                    line = string.Format("Start_Gauge_Index      :   {0}", Form1.m_custom_settings.lower_gauge_index);
                    sr.WriteLine(line);

                    line = string.Format("End_Gauge_Index        :   {0}\n\n", (Form1.m_custom_settings.upper_gauge_index - 1));
                    sr.WriteLine(line);

                    line = string.Format("Sensor           GB   Trip   Aux1   Aux2    GBVis  TripVis  Aux1Vis  Aux2Vis    LL     UL");
                    sr.WriteLine(line);
                    sr.WriteLine("");

                    for (int j = 0; j < Form1.NUM_CUSTOM_SENSORS; j++)
                    {
                        line = string.Format("{0, -12}{1, 7}{2, 7}{3, 7}{4, 7}",
                                             Form1.m_custom_last_values[j].DisplayName,
                                             Form1.m_custom_last_values[j].guardband,
                                             Form1.m_custom_last_values[j].trip,
                                             Form1.m_custom_last_values[j].aux1,
                                             Form1.m_custom_last_values[j].aux2);

                        if (Form1.m_custom_last_values[j].guardband_visible)
                            line += "     True";
                        else
                            line += "    False";

                        if (Form1.m_custom_last_values[j].trip_visible)
                            line += "    True";
                        else
                            line += "    False";

                        if (Form1.m_custom_last_values[j].aux1_visible)
                            line += "     True";
                        else
                            line += "    False";

                        if (Form1.m_custom_last_values[j].aux2_visible)
                            line += "     True";
                        else
                            line += "    False";

                        line += string.Format("{0, 7}", Form1.m_custom_last_values[j].LL.ToString());
                        line += string.Format("{0, 7}", Form1.m_custom_last_values[j].UL.ToString());

                        sr.WriteLine(line);
                    }

                    sr.Flush();
                    sr.Close();
                }
                catch
                {
                    close_after_error(sr);
                    done = false;
                }                   
            }

            saveFiledialog1.Dispose();
            return done;
        }

        public static bool create_custom_amad_preference_file()
        {
            bool done = true;

            SaveFileDialog saveFiledialog1 = new SaveFileDialog();

            saveFiledialog1.Filter = "Custom Preference File (*.mt2)|*.mt2";
            saveFiledialog1.Title = "Save Preference File";
            String directory = System.IO.Directory.GetCurrentDirectory();
            saveFiledialog1.InitialDirectory = directory;
            saveFiledialog1.RestoreDirectory = true;
            saveFiledialog1.ShowDialog();

            if (saveFiledialog1.FileName != "")
            {
                String line = "";

                DateTime date_Time = DateTime.Now;
                String date = date_Time.ToLongDateString();
                String time = date_Time.ToLongTimeString();

                StreamWriter sr = null;

                try
                {
                    sr = File.CreateText(saveFiledialog1.FileName);

                    line = string.Format("; Custom Preference File For mTouch2 Diagnostic Tool");
                    sr.WriteLine(line);

                    sr.WriteLine("; Updated: " + date + "   " + time + "");
                    line = string.Format("; Filename:  {0}\n", saveFiledialog1.FileName);
                    sr.WriteLine(line);

                    line = "\nWARNING:  DO NOT EDIT THIS FILE!\n";
                    sr.WriteLine(line);

                    //If there are more than 32 sensors on the board, the peramter is not applicable because
                    //...the index and slave get sent in one data packet
                    if (Form1.NUM_AMAD_CUSTOM_SENSORS > Form1.MAX_NUM_SENSORS)
                    {
                        String message;

                        message = string.Format("Error: Number of custom sensors is greater than {0}." +
                                        "\n\nCustom sensor count has been reset to 1.", Form1.MAX_NUM_SENSORS);
                        System.Windows.Forms.MessageBox.Show(message);
                        Form1.NUM_AMAD_CUSTOM_SENSORS = 1;
                    }
                    line = string.Format("Total_Num_Sensors      :   {0}", Form1.NUM_AMAD_CUSTOM_SENSORS);
                    sr.WriteLine(line);

                    line = string.Format("Start_Gauge_Index      :   {0}", Form1.m_custom_amad_settings.lower_gauge_index);
                    sr.WriteLine(line);

                    line = string.Format("End_Gauge_Index        :   {0}\n\n", (Form1.m_custom_amad_settings.upper_gauge_index - 1));
                    sr.WriteLine(line);

                    line = string.Format("Sensor_Indices         : ");
                    for (int i = 0; i < Form1.NUM_AMAD_CUSTOM_SENSORS; i++)
                    {
                        line += string.Format("{0:X2} ", Form1.m_custom_amad_sensor_array[i]);
                    }
                    sr.WriteLine(line);
                    sr.WriteLine("\n");
                    

                    line = string.Format("Sensor           GB   Trip   Aux1   Aux2    GBVis  TripVis  Aux1Vis  Aux2Vis    LL     UL");
                    sr.WriteLine(line);
                    sr.WriteLine("");

                    for (int j = 0; j < Form1.NUM_AMAD_CUSTOM_SENSORS; j++)
                    {
                        line = string.Format("{0, -12}{1, 7}{2, 7}{3, 7}{4, 7}",
                                             Form1.m_custom_amad_last_values[j].DisplayName,
                                             Form1.m_custom_amad_last_values[j].guardband,
                                             Form1.m_custom_amad_last_values[j].trip,
                                             "N/A",
                                             "N/A");

                        if (Form1.m_custom_amad_last_values[j].guardband_visible)
                            line += "     True";
                        else
                            line += "    False";

                        if (Form1.m_custom_amad_last_values[j].trip_visible)
                            line += "    True";
                        else
                            line += "    False";

                        line += "    N/A";

                        line += "    N/A";

                        line += string.Format("{0, 7}", Form1.m_custom_amad_last_values[j].LL.ToString());
                        line += string.Format("{0, 7}", Form1.m_custom_amad_last_values[j].UL.ToString());

                        sr.WriteLine(line);
                    }

                    sr.Flush();
                    sr.Close();
                }
                catch
                {
                    close_after_error(sr);
                    done = false;
                }
            }

            saveFiledialog1.Dispose();
            return done;
        }

        public static bool create_preference_file()
        {
            bool done = true;

            String line = "";

            DateTime date_Time = DateTime.Now;
            String date = date_Time.ToLongDateString();
            String time = date_Time.ToLongTimeString();

            StreamWriter sr = null;

            try
            {
                sr = File.CreateText(PREFERENCE_FILE);

                line = string.Format("; Preference File For mTouch Diagnostic Tool");
                sr.WriteLine(line);

                sr.WriteLine("; Updated: " + date + "   " + time + "");
                line = string.Format("; Filename:  {0}\n", PREFERENCE_FILE);
                sr.WriteLine(line);

                line = "\nWARNING:  DO NOT EDIT THIS FILE!\n";
                sr.WriteLine(line);

                if (Form1.m_settings.enable_polling)
                    line = string.Format("Enable_Polling         :   True\n");
                else
                    line = string.Format("Enable_Polling         :   False\n");
                sr.WriteLine(line);

                if (Form1.m_use_default_trip_and_guardband)
                    line = string.Format("Default_Trip_GB        :   True\n");
                else
                    line = string.Format("Default_Trip_GB        :   False\n");
                sr.WriteLine(line);

                line = string.Format("Sensor           GB   Trip   Aux1   Aux2    GBVis  TripVis  Aux1Vis  Aux2Vis    LL     UL\n");
                sr.WriteLine(line);

                if (Form1.m_first_time_displayed.button_4 == false)
                {
                    line = "4-Button\n";
                    sr.WriteLine(line);
                    for (int i = 0; i < 4; i++)
                    {
                        line = string.Format("{0, -12}{1, 7}{2, 7}{3, 7}{4, 7}",
                                             Form1.m_4_button_last_values[i].DisplayName,
                                             Form1.m_4_button_last_values[i].guardband,
                                             Form1.m_4_button_last_values[i].trip,
                                             Form1.m_4_button_last_values[i].aux1,
                                             Form1.m_4_button_last_values[i].aux2);

                        if (Form1.m_4_button_last_values[i].guardband_visible)
                            line += "     True";
                        else
                            line += "    False";

                        if (Form1.m_4_button_last_values[i].trip_visible)
                            line += "    True";
                        else
                            line += "    False";

                        if (Form1.m_4_button_last_values[i].aux1_visible)
                            line += "     True";
                        else
                            line += "    False";

                        if (Form1.m_4_button_last_values[i].aux2_visible)
                            line += "     True";
                        else
                            line += "    False";

                        line += string.Format("{0, 7}", Form1.m_4_button_last_values[i].LL.ToString());
                        line += string.Format("{0, 7}", Form1.m_4_button_last_values[i].UL.ToString());

                        sr.WriteLine(line);
                    }

                    sr.WriteLine("\n\n");
                }

                if (Form1.m_first_time_displayed.wheel == false)
                {
                    line = "Wheel\n";
                    sr.WriteLine(line);
                    for (int i = 0; i < 4; i++)
                    {
                        line = string.Format("{0, -12}{1, 7}{2, 7}{3, 7}{4, 7}",
                                             Form1.m_wheel_last_values[i].DisplayName,
                                             Form1.m_wheel_last_values[i].guardband,
                                             Form1.m_wheel_last_values[i].trip,
                                             Form1.m_wheel_last_values[i].aux1,
                                             Form1.m_wheel_last_values[i].aux2);

                        if (Form1.m_wheel_last_values[i].guardband_visible)
                            line += "     True";
                        else
                            line += "    False";

                        if (Form1.m_wheel_last_values[i].trip_visible)
                            line += "    True";
                        else
                            line += "    False";

                        if (Form1.m_wheel_last_values[i].aux1_visible)
                            line += "     True";
                        else
                            line += "    False";

                        if (Form1.m_wheel_last_values[i].aux2_visible)
                            line += "     True";
                        else
                            line += "    False";

                        line += string.Format("{0, 7}", Form1.m_wheel_last_values[i].LL.ToString());
                        line += string.Format("{0, 7}", Form1.m_wheel_last_values[i].UL.ToString());

                        sr.WriteLine(line);
                    }

                    sr.WriteLine("\n\n");
                }

                if (Form1.m_first_time_displayed.keypad == false)
                {
                    line = "Keypad\n";
                    sr.WriteLine(line);
                    for (int i = 0; i < 10; i++)
                    {
                        line = string.Format("{0, -12}{1, 7}{2, 7}{3, 7}{4, 7}",
                                             Form1.m_keypad_last_values[i].DisplayName,
                                             Form1.m_keypad_last_values[i].guardband,
                                             Form1.m_keypad_last_values[i].trip,
                                             Form1.m_keypad_last_values[i].aux1,
                                             Form1.m_keypad_last_values[i].aux2);

                        if (Form1.m_keypad_last_values[i].guardband_visible)
                            line += "     True";
                        else
                            line += "    False";

                        if (Form1.m_keypad_last_values[i].trip_visible)
                            line += "    True";
                        else
                            line += "    False";

                        if (Form1.m_keypad_last_values[i].aux1_visible)
                            line += "     True";
                        else
                            line += "    False";

                        if (Form1.m_keypad_last_values[i].aux2_visible)
                            line += "     True";
                        else
                            line += "    False";

                        line += string.Format("{0, 7}", Form1.m_keypad_last_values[i].LL.ToString());
                        line += string.Format("{0, 7}", Form1.m_keypad_last_values[i].UL.ToString());

                        sr.WriteLine(line);
                    }

                    sr.WriteLine("\n\n");
                }

                if (Form1.m_first_time_displayed.slider == false)
                {
                    line = "Slider\n";
                    sr.WriteLine(line);
                    for (int i = 0; i < 7; i++)
                    {
                        line = string.Format("{0, -12}{1, 7}{2, 7}{3, 7}{4, 7}",
                                             Form1.m_slider_last_values[i].DisplayName,
                                             Form1.m_slider_last_values[i].guardband,
                                             Form1.m_slider_last_values[i].trip,
                                             Form1.m_slider_last_values[i].aux1,
                                             Form1.m_slider_last_values[i].aux2);

                        if (Form1.m_slider_last_values[i].guardband_visible)
                            line += "     True";
                        else
                            line += "    False";

                        if (Form1.m_slider_last_values[i].trip_visible)
                            line += "    True";
                        else
                            line += "    False";

                        if (Form1.m_slider_last_values[i].aux1_visible)
                            line += "     True";
                        else
                            line += "    False";

                        if (Form1.m_slider_last_values[i].aux2_visible)
                            line += "     True";
                        else
                            line += "    False";

                        line += string.Format("{0, 7}", Form1.m_slider_last_values[i].LL.ToString());
                        line += string.Format("{0, 7}", Form1.m_slider_last_values[i].UL.ToString());

                        sr.WriteLine(line);
                    }

                    sr.WriteLine("\n\n");
                }

                if (Form1.m_first_time_displayed.custom == false)
                {
                    line = "Custom\n";
                    sr.WriteLine(line);

                    line = string.Format("Slave_Address(Hex)     :   {0:X2}", Form1.CUSTOM_SLAVE_ADDRESS);
                    sr.WriteLine(line);

                    //If there are more than 32 sensors on the board, the peramter is not applicable because
                    //...the index and slave get sent in one data packet
                    if (Form1.NUM_CUSTOM_SENSORS > Form1.MAX_NUM_SENSORS)
                    {
                        String message;

                        message = string.Format("Error: Number of custom sensors is greater than {0}." +
                                        "\n\nCustom sensor count has been reset to 1.", Form1.MAX_NUM_SENSORS);
                        System.Windows.Forms.MessageBox.Show(message);
                        Form1.NUM_CUSTOM_SENSORS = 1;
                    }
                    line = string.Format("Total_Num_Sensors      :   {0}", Form1.NUM_CUSTOM_SENSORS);
                    sr.WriteLine(line);

                    line = string.Format("Start_Gauge_Index      :   {0}", Form1.m_custom_settings.lower_gauge_index);
                    sr.WriteLine(line);

                    line = string.Format("End_Gauge_Index        :   {0}", (Form1.m_custom_settings.upper_gauge_index - 1));
                    sr.WriteLine(line);

                    if (Form1.m_pksa_should_power_the_device)
                        line = string.Format("PKSA_Power_Device      :   True");
                    else
                        line = string.Format("PKSA_Power_Device      :   False");
                    sr.WriteLine(line);

                    sr.WriteLine("");
                    for (int i = 0; i < Form1.NUM_CUSTOM_SENSORS; i++)
                    {
                        line = string.Format("{0, -12}{1, 7}{2, 7}{3, 7}{4, 7}",
                                             Form1.m_custom_last_values[i].DisplayName,
                                             Form1.m_custom_last_values[i].guardband,
                                             Form1.m_custom_last_values[i].trip,
                                             Form1.m_custom_last_values[i].aux1,
                                             Form1.m_custom_last_values[i].aux2);

                        if (Form1.m_custom_last_values[i].guardband_visible)
                            line += "     True";
                        else
                            line += "    False";

                        if (Form1.m_custom_last_values[i].trip_visible)
                            line += "    True";
                        else
                            line += "    False";

                        if (Form1.m_custom_last_values[i].aux1_visible)
                            line += "     True";
                        else
                            line += "    False";

                        if (Form1.m_custom_last_values[i].aux2_visible)
                            line += "     True";
                        else
                            line += "    False";

                        line += string.Format("{0, 7}", Form1.m_custom_last_values[i].LL.ToString());
                        line += string.Format("{0, 7}", Form1.m_custom_last_values[i].UL.ToString());

                        sr.WriteLine(line);
                    }

                    sr.WriteLine("\n\n");
                }

                if (Form1.m_first_time_displayed.amad_gamepad == false)
                {
                    line = "Gamepad(MT2)\n";
                    sr.WriteLine(line);
                    for (int i = 0; i < Form1.NUM_AMAD_GAMEPAD_SENSORS; i++)
                    {
                        line = string.Format("{0, -12}{1, 7}{2, 7}{3, 7}{4, 7}",
                                             Form1.m_amad_gamepad_last_values[i].DisplayName,
                                             Form1.m_amad_gamepad_last_values[i].guardband,
                                             Form1.m_amad_gamepad_last_values[i].trip,
                                             Form1.m_amad_gamepad_last_values[i].aux1,
                                             Form1.m_amad_gamepad_last_values[i].aux2);

                        if (Form1.m_amad_gamepad_last_values[i].guardband_visible)
                            line += "     True";
                        else
                            line += "    False";

                        if (Form1.m_amad_gamepad_last_values[i].trip_visible)
                            line += "    True";
                        else
                            line += "    False";

                        if (Form1.m_amad_gamepad_last_values[i].aux1_visible)
                            line += "     True";
                        else
                            line += "    False";

                        if (Form1.m_amad_gamepad_last_values[i].aux2_visible)
                            line += "     True";
                        else
                            line += "    False";

                        line += string.Format("{0, 7}", Form1.m_amad_gamepad_last_values[i].LL.ToString());
                        line += string.Format("{0, 7}", Form1.m_amad_gamepad_last_values[i].UL.ToString());

                        sr.WriteLine(line);
                    }

                    sr.WriteLine("\n\n");
                }

                if (Form1.m_first_time_displayed.amad_calculator == false)
                {
                    line = "Keypad(MT2)\n";
                    sr.WriteLine(line);
                    for (int i = 0; i < Form1.NUM_AMAD_CALCULATOR_SENSORS; i++)
                    {
                        line = string.Format("{0, -12}{1, 7}{2, 7}{3, 7}{4, 7}",
                                             Form1.m_amad_calculator_last_values[i].DisplayName,
                                             Form1.m_amad_calculator_last_values[i].guardband,
                                             Form1.m_amad_calculator_last_values[i].trip,
                                             Form1.m_amad_calculator_last_values[i].aux1,
                                             Form1.m_amad_calculator_last_values[i].aux2);

                        if (Form1.m_amad_calculator_last_values[i].guardband_visible)
                            line += "     True";
                        else
                            line += "    False";

                        if (Form1.m_amad_calculator_last_values[i].trip_visible)
                            line += "    True";
                        else
                            line += "    False";

                        if (Form1.m_amad_calculator_last_values[i].aux1_visible)
                            line += "     True";
                        else
                            line += "    False";

                        if (Form1.m_amad_calculator_last_values[i].aux2_visible)
                            line += "     True";
                        else
                            line += "    False";

                        line += string.Format("{0, 7}", Form1.m_amad_calculator_last_values[i].LL.ToString());
                        line += string.Format("{0, 7}", Form1.m_amad_calculator_last_values[i].UL.ToString());

                        sr.WriteLine(line);
                    }

                    sr.WriteLine("\n\n");
                }

                if (Form1.m_first_time_displayed.amad_slider == false)
                {
                    line = "Slider(MT2)\n";
                    sr.WriteLine(line);
                    for (int i = 0; i < Form1.NUM_AMAD_SLIDER_SENSORS; i++)
                    {
                        line = string.Format("{0, -12}{1, 7}{2, 7}{3, 7}{4, 7}",
                                             Form1.m_amad_slider_last_values[i].DisplayName,
                                             Form1.m_amad_slider_last_values[i].guardband,
                                             Form1.m_amad_slider_last_values[i].trip,
                                             Form1.m_amad_slider_last_values[i].aux1,
                                             Form1.m_amad_slider_last_values[i].aux2);

                        if (Form1.m_amad_slider_last_values[i].guardband_visible)
                            line += "     True";
                        else
                            line += "    False";

                        if (Form1.m_amad_slider_last_values[i].trip_visible)
                            line += "    True";
                        else
                            line += "    False";

                        if (Form1.m_amad_slider_last_values[i].aux1_visible)
                            line += "     True";
                        else
                            line += "    False";

                        if (Form1.m_amad_slider_last_values[i].aux2_visible)
                            line += "     True";
                        else
                            line += "    False";

                        line += string.Format("{0, 7}", Form1.m_amad_slider_last_values[i].LL.ToString());
                        line += string.Format("{0, 7}", Form1.m_amad_slider_last_values[i].UL.ToString());

                        sr.WriteLine(line);
                    }

                    sr.WriteLine("\n\n");
                }

                if (Form1.m_first_time_displayed.custom_amad == false)
                {
                    line = "Custom(MT2)\n";
                    sr.WriteLine(line);

                    //If there are more than 32 sensors on the board, the peramter is not applicable because
                    //...the index and slave get sent in one data packet
                    if (Form1.NUM_AMAD_CUSTOM_SENSORS > Form1.MAX_NUM_SENSORS)
                    {
                        String message;

                        message = string.Format("Error: Number of custom sensors is greater than {0}." +
                                        "\n\nCustom sensor count has been reset to 1.", Form1.MAX_NUM_SENSORS);
                        System.Windows.Forms.MessageBox.Show(message);
                        Form1.NUM_AMAD_CUSTOM_SENSORS = 1;
                    }
                    line = string.Format("Total_Num_Sensors      :   {0}", Form1.NUM_AMAD_CUSTOM_SENSORS);
                    sr.WriteLine(line);

                    line = string.Format("Start_Gauge_Index      :   {0}", Form1.m_custom_amad_settings.lower_gauge_index);
                    sr.WriteLine(line);

                    line = string.Format("End_Gauge_Index        :   {0}", (Form1.m_custom_amad_settings.upper_gauge_index - 1));
                    sr.WriteLine(line);

                    line = string.Format("Sensor_Indices         :  ");
                    for (int i = 0; i < Form1.NUM_AMAD_CUSTOM_SENSORS; i++)
                    {
                        line += string.Format("{0:X2} ", Form1.m_custom_amad_sensor_array[i]);
                    }
                    sr.WriteLine(line);

                    sr.WriteLine("\n");
                    for (int i = 0; i < Form1.NUM_AMAD_CUSTOM_SENSORS; i++)
                    {
                        line = string.Format("{0, -12}{1, 7}{2, 7}{3, 7}{4, 7}",
                                             Form1.m_custom_amad_last_values[i].DisplayName,
                                             Form1.m_custom_amad_last_values[i].guardband,
                                             Form1.m_custom_amad_last_values[i].trip,
                                             Form1.m_custom_amad_last_values[i].aux1,
                                             Form1.m_custom_amad_last_values[i].aux2);

                        if (Form1.m_custom_amad_last_values[i].guardband_visible)
                            line += "     True";
                        else
                            line += "    False";

                        if (Form1.m_custom_amad_last_values[i].trip_visible)
                            line += "    True";
                        else
                            line += "    False";

                        if (Form1.m_custom_amad_last_values[i].aux1_visible)
                            line += "     True";
                        else
                            line += "    False";

                        if (Form1.m_custom_amad_last_values[i].aux2_visible)
                            line += "     True";
                        else
                            line += "    False";

                        line += string.Format("{0, 7}", Form1.m_custom_amad_last_values[i].LL.ToString());
                        line += string.Format("{0, 7}", Form1.m_custom_amad_last_values[i].UL.ToString());

                        sr.WriteLine(line);
                    }

                    sr.WriteLine("\n\n");
                }

                sr.Flush();
                sr.Close();
            }
            catch
            {
                close_after_error(sr);
                done = false;
            }
            
            return done;
        }

        public static bool read_preference_file()
        {
            bool    done = false;

            StreamReader sr = null;

            try
            {
                if (File.Exists(PREFERENCE_FILE))
                {
                    sr = File.OpenText(PREFERENCE_FILE);

                    String  line = "";
                    String  delimitors = " \t";

                    int     index;

                    char[]  delimitor_array = delimitors.ToCharArray();
                    string[]    cells_array;

                    while (sr.Peek() >= 0)
                    {
                        line = sr.ReadLine();

                        //Parse each applicable line
                        cells_array = line.Split(delimitor_array);

                        //Skip any comments and empty lines
                        if (cells_array[0] == ";")
                            continue;
                        if (cells_array[0] == "")
                            continue;

                        index = cells_array.Length - 1;
                        if (cells_array[0].ToUpper() == ("Enable_Polling".ToUpper()))
                        {
                            if (cells_array[index].ToUpper() == ("TRUE"))
                                Form1.m_settings.enable_polling = true;
                            else
                                Form1.m_settings.enable_polling = false;
                        }
                        else if (cells_array[0].ToUpper() == ("Default_Trip_GB".ToUpper()))
                        {
                            if (cells_array[index].ToUpper() == ("TRUE"))
                                Form1.m_use_default_trip_and_guardband = true;
                            else
                                Form1.m_use_default_trip_and_guardband = false;
                        }
                        else if (cells_array[0].ToUpper() == ("Sensor".ToUpper()))
                        {
                            while (sr.Peek() >= 0)
                            {
                                line = sr.ReadLine();

                                cells_array = line.Split(delimitor_array);

                                //Skip any comments and empty lines
                                if (cells_array[0] == ";")
                                    continue;
                                if (cells_array[0] == "")
                                    continue;

                                if (cells_array[0] == "4-Button")
                                {
                                    Form1.m_first_time_displayed.button_4 = false;
                                    line = sr.ReadLine();
                                    for (int i = 0; i < 4; i++)
                                    {
                                        line = sr.ReadLine();
                                        cells_array = line.Split(delimitor_array,
                                                                    StringSplitOptions.RemoveEmptyEntries);

                                        Form1.m_4_button_last_values[i].guardband =
                                            (ushort)PICkitS.Utilities.Convert_Value_To_Int(cells_array[1]);
                                        Form1.m_4_button_last_values[i].trip =
                                            (ushort)PICkitS.Utilities.Convert_Value_To_Int(cells_array[2]);
                                        Form1.m_4_button_last_values[i].aux1 =
                                            (ushort)PICkitS.Utilities.Convert_Value_To_Int(cells_array[3]);
                                        Form1.m_4_button_last_values[i].aux2 =
                                            (ushort)PICkitS.Utilities.Convert_Value_To_Int(cells_array[4]);

                                        if (cells_array[5].ToUpper() == ("TRUE"))
                                            Form1.m_4_button_last_values[i].guardband_visible = true;
                                        else
                                            Form1.m_4_button_last_values[i].guardband_visible = false;

                                        if (cells_array[6].ToUpper() == ("TRUE"))
                                            Form1.m_4_button_last_values[i].trip_visible = true;
                                        else
                                            Form1.m_4_button_last_values[i].trip_visible = false;

                                        if (cells_array[7].ToUpper() == ("TRUE"))
                                            Form1.m_4_button_last_values[i].aux1_visible = true;
                                        else
                                            Form1.m_4_button_last_values[i].aux1_visible = false;

                                        if (cells_array[8].ToUpper() == ("TRUE"))
                                            Form1.m_4_button_last_values[i].aux2_visible = true;
                                        else
                                            Form1.m_4_button_last_values[i].aux2_visible = false;

                                        Form1.m_4_button_last_values[i].LL = 
                                            (ushort)PICkitS.Utilities.Convert_Value_To_Int(cells_array[9]);
                                        Form1.m_4_button_last_values[i].UL = 
                                            (ushort)PICkitS.Utilities.Convert_Value_To_Int(cells_array[10]);
                                    }
                                }
                                else if (cells_array[0] == "Wheel")
                                {
                                    Form1.m_first_time_displayed.wheel = false;
                                    line = sr.ReadLine();
                                    for (int i = 0; i < 4; i++)
                                    {
                                        line = sr.ReadLine();
                                        cells_array = line.Split(delimitor_array,
                                                                    StringSplitOptions.RemoveEmptyEntries);

                                        Form1.m_wheel_last_values[i].guardband = 
                                            (ushort)PICkitS.Utilities.Convert_Value_To_Int(cells_array[1]);
                                        Form1.m_wheel_last_values[i].trip = 
                                            (ushort)PICkitS.Utilities.Convert_Value_To_Int(cells_array[2]);
                                        Form1.m_wheel_last_values[i].aux1 = 
                                            (ushort)PICkitS.Utilities.Convert_Value_To_Int(cells_array[3]);
                                        Form1.m_wheel_last_values[i].aux2 = 
                                            (ushort)PICkitS.Utilities.Convert_Value_To_Int(cells_array[4]);

                                        if (cells_array[5].ToUpper() == ("TRUE"))
                                            Form1.m_wheel_last_values[i].guardband_visible = true;
                                        else
                                            Form1.m_wheel_last_values[i].guardband_visible = false;

                                        if (cells_array[6].ToUpper() == ("TRUE"))
                                            Form1.m_wheel_last_values[i].trip_visible = true;
                                        else
                                            Form1.m_wheel_last_values[i].trip_visible = false;

                                        if (cells_array[7].ToUpper() == ("TRUE"))
                                            Form1.m_wheel_last_values[i].aux1_visible = true;
                                        else
                                            Form1.m_wheel_last_values[i].aux1_visible = false;

                                        if (cells_array[8].ToUpper() == ("TRUE"))
                                            Form1.m_wheel_last_values[i].aux2_visible = true;
                                        else
                                            Form1.m_wheel_last_values[i].aux2_visible = false;

                                        Form1.m_wheel_last_values[i].LL =
                                            (ushort)PICkitS.Utilities.Convert_Value_To_Int(cells_array[9]);
                                        Form1.m_wheel_last_values[i].UL =
                                            (ushort)PICkitS.Utilities.Convert_Value_To_Int(cells_array[10]);
                                    }
                                }
                                else if (cells_array[0] == "Keypad")
                                {
                                    Form1.m_first_time_displayed.keypad = false;
                                    line = sr.ReadLine();
                                    for (int i = 0; i < 10; i++)
                                    {
                                        line = sr.ReadLine();
                                        cells_array = line.Split(delimitor_array,
                                                                    StringSplitOptions.RemoveEmptyEntries);

                                        Form1.m_keypad_last_values[i].guardband = 
                                            (ushort)PICkitS.Utilities.Convert_Value_To_Int(cells_array[1]);
                                        Form1.m_keypad_last_values[i].trip = 
                                            (ushort)PICkitS.Utilities.Convert_Value_To_Int(cells_array[2]);
                                        Form1.m_keypad_last_values[i].aux1 = 
                                            (ushort)PICkitS.Utilities.Convert_Value_To_Int(cells_array[3]);
                                        Form1.m_keypad_last_values[i].aux2 = 
                                            (ushort)PICkitS.Utilities.Convert_Value_To_Int(cells_array[4]);

                                        if (cells_array[5].ToUpper() == ("TRUE"))
                                            Form1.m_keypad_last_values[i].guardband_visible = true;
                                        else
                                            Form1.m_keypad_last_values[i].guardband_visible = false;

                                        if (cells_array[6].ToUpper() == ("TRUE"))
                                            Form1.m_keypad_last_values[i].trip_visible = true;
                                        else
                                            Form1.m_keypad_last_values[i].trip_visible = false;

                                        if (cells_array[7].ToUpper() == ("TRUE"))
                                            Form1.m_keypad_last_values[i].aux1_visible = true;
                                        else
                                            Form1.m_keypad_last_values[i].aux1_visible = false;

                                        if (cells_array[8].ToUpper() == ("TRUE"))
                                            Form1.m_keypad_last_values[i].aux2_visible = true;
                                        else
                                            Form1.m_keypad_last_values[i].aux2_visible = false;

                                        Form1.m_keypad_last_values[i].LL = 
                                            (ushort)PICkitS.Utilities.Convert_Value_To_Int(cells_array[9]);
                                        Form1.m_keypad_last_values[i].UL = 
                                            (ushort)PICkitS.Utilities.Convert_Value_To_Int(cells_array[10]);
                                    }
                                }
                                else if (cells_array[0] == "Slider")
                                {
                                    Form1.m_first_time_displayed.slider = false;
                                    line = sr.ReadLine();
                                    for (int i = 0; i < 7; i++)
                                    {
                                        line = sr.ReadLine();
                                        cells_array = line.Split(delimitor_array,
                                                                    StringSplitOptions.RemoveEmptyEntries);

                                        Form1.m_slider_last_values[i].guardband = 
                                            (ushort)PICkitS.Utilities.Convert_Value_To_Int(cells_array[1]);
                                        Form1.m_slider_last_values[i].trip = 
                                            (ushort)PICkitS.Utilities.Convert_Value_To_Int(cells_array[2]);
                                        Form1.m_slider_last_values[i].aux1 = 
                                            (ushort)PICkitS.Utilities.Convert_Value_To_Int(cells_array[3]);
                                        Form1.m_slider_last_values[i].aux2 = 
                                            (ushort)PICkitS.Utilities.Convert_Value_To_Int(cells_array[4]);

                                        if (cells_array[5].ToUpper() == ("TRUE"))
                                            Form1.m_slider_last_values[i].guardband_visible = true;
                                        else
                                            Form1.m_slider_last_values[i].guardband_visible = false;

                                        if (cells_array[6].ToUpper() == ("TRUE"))
                                            Form1.m_slider_last_values[i].trip_visible = true;
                                        else
                                            Form1.m_slider_last_values[i].trip_visible = false;

                                        if (cells_array[7].ToUpper() == ("TRUE"))
                                            Form1.m_slider_last_values[i].aux1_visible = true;
                                        else
                                            Form1.m_slider_last_values[i].aux1_visible = false;

                                        if (cells_array[8].ToUpper() == ("TRUE"))
                                            Form1.m_slider_last_values[i].aux2_visible = true;
                                        else
                                            Form1.m_slider_last_values[i].aux2_visible = false;

                                        Form1.m_slider_last_values[i].LL = 
                                            (ushort)PICkitS.Utilities.Convert_Value_To_Int(cells_array[9]);
                                        Form1.m_slider_last_values[i].UL = 
                                            (ushort)PICkitS.Utilities.Convert_Value_To_Int(cells_array[10]);
                                    }
                                }
                                else if (cells_array[0] == "Custom")
                                {
                                    Form1.m_first_time_displayed.custom = false;
                                    line = sr.ReadLine();
                                    line = sr.ReadLine();
                            
                                    cells_array = line.Split(delimitor_array,
                                                             StringSplitOptions.RemoveEmptyEntries);
                                    if (cells_array[0].ToUpper() == "Slave_Address(Hex)".ToUpper())
                                        Form1.CUSTOM_SLAVE_ADDRESS = (byte)PICkitS.Utilities.Convert_Value_To_Int("0x" + cells_array[2]);

                                    line = sr.ReadLine();
                                    
                                    cells_array = line.Split(delimitor_array,
                                                             StringSplitOptions.RemoveEmptyEntries);
                                    if (cells_array[0].ToUpper() == "Total_Num_Sensors".ToUpper())
                                        Form1.NUM_CUSTOM_SENSORS = (byte)PICkitS.Utilities.Convert_Value_To_Int(cells_array[2]);

                                    //Must be less than the max number of sensors on a device
                                    if (Form1.NUM_CUSTOM_SENSORS > Form1.MAX_NUM_SENSORS)
                                    {
                                        String  message;

                                        message = string.Format("Error: Number of custom sensors is greater than {0}." +
                                                    "\n\nClose mTouch application, delete file 'settings.pff', and restart.", Form1.MAX_NUM_SENSORS);
                                        System.Windows.Forms.MessageBox.Show(message);
                                        Form1.NUM_CUSTOM_SENSORS = 1;
                                        break;
                                    }

                                    line = sr.ReadLine();                                    
                                    cells_array = line.Split(delimitor_array,
                                                             StringSplitOptions.RemoveEmptyEntries);
                                    if (cells_array[0].ToUpper() == "Start_Gauge_Index".ToUpper())
                                        Form1.m_custom_settings.lower_gauge_index = (byte)PICkitS.Utilities.Convert_Value_To_Int(cells_array[2]);

                                    line = sr.ReadLine();                                    
                                    cells_array = line.Split(delimitor_array,
                                                             StringSplitOptions.RemoveEmptyEntries);
                                    if (cells_array[0].ToUpper() == "End_Gauge_Index".ToUpper())
                                        Form1.m_custom_settings.upper_gauge_index = (byte)((byte)PICkitS.Utilities.Convert_Value_To_Int(cells_array[2]) + 1);

                                    line = sr.ReadLine();
                                    cells_array = line.Split(delimitor_array,
                                                             StringSplitOptions.RemoveEmptyEntries);

                                    if (cells_array.Length > 0)
                                    {
                                        if (cells_array[0].ToUpper() == ("PKSA_Power_Device".ToUpper()))
                                        {
                                            if (cells_array[2].ToUpper() == ("FALSE"))
                                                Form1.m_pksa_should_power_the_device = false;
                                            else
                                                Form1.m_pksa_should_power_the_device = true;

                                            line = sr.ReadLine();
                                        }

                                    }
                                                                      
                                    for (int i = 0; i < Form1.NUM_CUSTOM_SENSORS; i++)
                                    {
                                        //Parse each applicable line
                                        line = sr.ReadLine();
                                        cells_array = line.Split(delimitor_array,
                                                                    StringSplitOptions.RemoveEmptyEntries);

                                        Form1.m_custom_last_values[i].DisplayName = cells_array[0];

                                        Form1.m_custom_last_values[i].guardband =
                                            (ushort)PICkitS.Utilities.Convert_Value_To_Int(cells_array[1]);
                                        Form1.m_custom_last_values[i].trip =
                                            (ushort)PICkitS.Utilities.Convert_Value_To_Int(cells_array[2]);
                                        Form1.m_custom_last_values[i].aux1 = 
                                            (ushort)PICkitS.Utilities.Convert_Value_To_Int(cells_array[3]);
                                        Form1.m_custom_last_values[i].aux2 = 
                                            (ushort)PICkitS.Utilities.Convert_Value_To_Int(cells_array[4]);

                                        if (cells_array[5].ToUpper() == ("TRUE"))
                                            Form1.m_custom_last_values[i].guardband_visible = true;
                                        else
                                            Form1.m_custom_last_values[i].guardband_visible = false;

                                        if (cells_array[6].ToUpper() == ("TRUE"))
                                            Form1.m_custom_last_values[i].trip_visible = true;
                                        else
                                            Form1.m_custom_last_values[i].trip_visible = false;

                                        if (cells_array[7].ToUpper() == ("TRUE"))
                                            Form1.m_custom_last_values[i].aux1_visible = true;
                                        else
                                            Form1.m_custom_last_values[i].aux1_visible = false;

                                        if (cells_array[8].ToUpper() == ("TRUE"))
                                            Form1.m_custom_last_values[i].aux2_visible = true;
                                        else
                                            Form1.m_custom_last_values[i].aux2_visible = false;

                                        Form1.m_custom_last_values[i].LL = 
                                            (ushort)PICkitS.Utilities.Convert_Value_To_Int(cells_array[9]);
                                        Form1.m_custom_last_values[i].UL = 
                                            (ushort)PICkitS.Utilities.Convert_Value_To_Int(cells_array[10]);
                                    }
                                }
                                else if (cells_array[0] == "Gamepad(MT2)")
                                {
                                    Form1.m_first_time_displayed.amad_gamepad = false;
                                    line = sr.ReadLine();
                                    for (int i = 0; i < Form1.NUM_AMAD_GAMEPAD_SENSORS; i++)
                                    {
                                        line = sr.ReadLine();
                                        cells_array = line.Split(delimitor_array,
                                                                    StringSplitOptions.RemoveEmptyEntries);

                                        Form1.m_amad_gamepad_last_values[i].guardband = 
                                            (ushort)PICkitS.Utilities.Convert_Value_To_Int(cells_array[1]);
                                        Form1.m_amad_gamepad_last_values[i].trip = 
                                            (ushort)PICkitS.Utilities.Convert_Value_To_Int(cells_array[2]);
                                        Form1.m_amad_gamepad_last_values[i].aux1 = 
                                            (ushort)PICkitS.Utilities.Convert_Value_To_Int(cells_array[3]);
                                        Form1.m_amad_gamepad_last_values[i].aux2 = 
                                            (ushort)PICkitS.Utilities.Convert_Value_To_Int(cells_array[4]);

                                        if (cells_array[5].ToUpper() == ("TRUE"))
                                            Form1.m_amad_gamepad_last_values[i].guardband_visible = true;
                                        else
                                            Form1.m_amad_gamepad_last_values[i].guardband_visible = false;

                                        if (cells_array[6].ToUpper() == ("TRUE"))
                                            Form1.m_amad_gamepad_last_values[i].trip_visible = true;
                                        else
                                            Form1.m_amad_gamepad_last_values[i].trip_visible = false;

                                        if (cells_array[7].ToUpper() == ("TRUE"))
                                            Form1.m_amad_gamepad_last_values[i].aux1_visible = true;
                                        else
                                            Form1.m_amad_gamepad_last_values[i].aux1_visible = false;

                                        if (cells_array[8].ToUpper() == ("TRUE"))
                                            Form1.m_amad_gamepad_last_values[i].aux2_visible = true;
                                        else
                                            Form1.m_amad_gamepad_last_values[i].aux2_visible = false;

                                        Form1.m_amad_gamepad_last_values[i].LL = 
                                            (ushort)PICkitS.Utilities.Convert_Value_To_Int(cells_array[9]);
                                        Form1.m_amad_gamepad_last_values[i].UL =
                                            (ushort)PICkitS.Utilities.Convert_Value_To_Int(cells_array[10]);
                                    }
                                }
                                else if (cells_array[0] == "Keypad(MT2)")
                                {
                                    Form1.m_first_time_displayed.amad_calculator = false;
                                    line = sr.ReadLine();
                                    for (int i = 0; i < Form1.NUM_AMAD_CALCULATOR_SENSORS; i++)
                                    {
                                        line = sr.ReadLine();
                                        cells_array = line.Split(delimitor_array,
                                                                    StringSplitOptions.RemoveEmptyEntries);

                                        Form1.m_amad_calculator_last_values[i].guardband =
                                            (ushort)PICkitS.Utilities.Convert_Value_To_Int(cells_array[1]);
                                        Form1.m_amad_calculator_last_values[i].trip =
                                            (ushort)PICkitS.Utilities.Convert_Value_To_Int(cells_array[2]);
                                        Form1.m_amad_calculator_last_values[i].aux1 = 
                                            (ushort)PICkitS.Utilities.Convert_Value_To_Int(cells_array[3]);
                                        Form1.m_amad_calculator_last_values[i].aux2 = 
                                            (ushort)PICkitS.Utilities.Convert_Value_To_Int(cells_array[4]);

                                        if (cells_array[5].ToUpper() == ("TRUE"))
                                            Form1.m_amad_calculator_last_values[i].guardband_visible = true;
                                        else
                                            Form1.m_amad_calculator_last_values[i].guardband_visible = false;

                                        if (cells_array[6].ToUpper() == ("TRUE"))
                                            Form1.m_amad_calculator_last_values[i].trip_visible = true;
                                        else
                                            Form1.m_amad_calculator_last_values[i].trip_visible = false;

                                        if (cells_array[7].ToUpper() == ("TRUE"))
                                            Form1.m_amad_calculator_last_values[i].aux1_visible = true;
                                        else
                                            Form1.m_amad_calculator_last_values[i].aux1_visible = false;

                                        if (cells_array[8].ToUpper() == ("TRUE"))
                                            Form1.m_amad_calculator_last_values[i].aux2_visible = true;
                                        else
                                            Form1.m_amad_calculator_last_values[i].aux2_visible = false;

                                        Form1.m_amad_calculator_last_values[i].LL = 
                                            (ushort)PICkitS.Utilities.Convert_Value_To_Int(cells_array[9]);
                                        Form1.m_amad_calculator_last_values[i].UL =
                                            (ushort)PICkitS.Utilities.Convert_Value_To_Int(cells_array[10]);
                                    }
                                }
                                else if (cells_array[0] == "Slider(MT2)")
                                {
                                    Form1.m_first_time_displayed.amad_slider = false;
                                    line = sr.ReadLine();
                                    for (int i = 0; i < Form1.NUM_AMAD_SLIDER_SENSORS; i++)
                                    {
                                        line = sr.ReadLine();
                                        cells_array = line.Split(delimitor_array,
                                                                    StringSplitOptions.RemoveEmptyEntries);

                                        Form1.m_amad_slider_last_values[i].guardband =
                                            (ushort)PICkitS.Utilities.Convert_Value_To_Int(cells_array[1]);
                                        Form1.m_amad_slider_last_values[i].trip =
                                            (ushort)PICkitS.Utilities.Convert_Value_To_Int(cells_array[2]);
                                        Form1.m_amad_slider_last_values[i].aux1 =
                                            (ushort)PICkitS.Utilities.Convert_Value_To_Int(cells_array[3]);
                                        Form1.m_amad_slider_last_values[i].aux2 =
                                            (ushort)PICkitS.Utilities.Convert_Value_To_Int(cells_array[4]);

                                        if (cells_array[5].ToUpper() == ("TRUE"))
                                            Form1.m_amad_slider_last_values[i].guardband_visible = true;
                                        else
                                            Form1.m_amad_slider_last_values[i].guardband_visible = false;

                                        if (cells_array[6].ToUpper() == ("TRUE"))
                                            Form1.m_amad_slider_last_values[i].trip_visible = true;
                                        else
                                            Form1.m_amad_slider_last_values[i].trip_visible = false;

                                        if (cells_array[7].ToUpper() == ("TRUE"))
                                            Form1.m_amad_slider_last_values[i].aux1_visible = true;
                                        else
                                            Form1.m_amad_slider_last_values[i].aux1_visible = false;

                                        if (cells_array[8].ToUpper() == ("TRUE"))
                                            Form1.m_amad_slider_last_values[i].aux2_visible = true;
                                        else
                                            Form1.m_amad_slider_last_values[i].aux2_visible = false;

                                        Form1.m_amad_slider_last_values[i].LL = 
                                            (ushort)PICkitS.Utilities.Convert_Value_To_Int(cells_array[9]);
                                        Form1.m_amad_slider_last_values[i].UL = 
                                            (ushort)PICkitS.Utilities.Convert_Value_To_Int(cells_array[10]);
                                    }
                                }
                                else if (cells_array[0] == "Custom(MT2)")
                                {
                                    Form1.m_first_time_displayed.custom_amad = false;
                                    line = sr.ReadLine();
                                    line = sr.ReadLine();

                                    cells_array = line.Split(delimitor_array,
                                                             StringSplitOptions.RemoveEmptyEntries);
                                    if (cells_array[0].ToUpper() == "Total_Num_Sensors".ToUpper())
                                        Form1.NUM_AMAD_CUSTOM_SENSORS = (byte)PICkitS.Utilities.Convert_Value_To_Int(cells_array[2]);

                                    //Must be less than the max number of sensors on a device
                                    if (Form1.NUM_AMAD_CUSTOM_SENSORS > Form1.MAX_NUM_SENSORS)
                                    {
                                        String  message;

                                        message = string.Format("Error: Number of custom sensors is greater than {0}." +
                                                    "\n\nClose mTouch application, delete file 'settings.pff', and restart.", Form1.MAX_NUM_SENSORS);
                                        System.Windows.Forms.MessageBox.Show(message);
                                        Form1.NUM_AMAD_CUSTOM_SENSORS = 1;
                                        break;
                                    }


                                    line = sr.ReadLine();
                                    cells_array = line.Split(delimitor_array,
                                                             StringSplitOptions.RemoveEmptyEntries);
                                    if (cells_array[0].ToUpper() == "Start_Gauge_Index".ToUpper())
                                        Form1.m_custom_amad_settings.lower_gauge_index = (byte)PICkitS.Utilities.Convert_Value_To_Int(cells_array[2]);

                                    line = sr.ReadLine();
                                    cells_array = line.Split(delimitor_array,
                                                             StringSplitOptions.RemoveEmptyEntries);
                                    if (cells_array[0].ToUpper() == "End_Gauge_Index".ToUpper())
                                        Form1.m_custom_amad_settings.upper_gauge_index = (byte)((byte)PICkitS.Utilities.Convert_Value_To_Int(cells_array[2]) + 1);

                                    //Sensor_Indexies
                                    line = sr.ReadLine();
                                    cells_array = line.Split(delimitor_array,
                                                             StringSplitOptions.RemoveEmptyEntries);
                                    if (cells_array[0].ToUpper() == "Sensor_Indices".ToUpper())
                                    {
                                        for (int i = 0; i < Form1.NUM_AMAD_CUSTOM_SENSORS; i++)
                                        {
                                            Form1.m_custom_amad_sensor_array[i] = Convert.ToByte(cells_array[i + 2], 16);
                                        }
                                    }                                    
                                    
                                    //The following reads the rest of the preceeding lines before parsing yet-to-come values...
                                    for (int i = 0; i < 2; i++)
                                    {
                                        line = sr.ReadLine();
                                    }

                                    for (int i = 0; i < Form1.NUM_AMAD_CUSTOM_SENSORS; i++)
                                    {
                                        //Parse each applicable line
                                        line = sr.ReadLine();
                                        cells_array = line.Split(delimitor_array,
                                                                    StringSplitOptions.RemoveEmptyEntries);

                                        Form1.m_custom_amad_last_values[i].DisplayName = cells_array[0];

                                        Form1.m_custom_amad_last_values[i].guardband = (ushort)PICkitS.Utilities.Convert_Value_To_Int(cells_array[1]);
                                        Form1.m_custom_amad_last_values[i].trip = (ushort)PICkitS.Utilities.Convert_Value_To_Int(cells_array[2]);
                                        Form1.m_custom_amad_last_values[i].aux1 = (ushort)PICkitS.Utilities.Convert_Value_To_Int(cells_array[3]);
                                        Form1.m_custom_amad_last_values[i].aux2 = (ushort)PICkitS.Utilities.Convert_Value_To_Int(cells_array[4]);

                                        if (cells_array[5].ToUpper() == ("TRUE"))
                                            Form1.m_custom_amad_last_values[i].guardband_visible = true;
                                        else
                                            Form1.m_custom_amad_last_values[i].guardband_visible = false;

                                        if (cells_array[6].ToUpper() == ("TRUE"))
                                            Form1.m_custom_amad_last_values[i].trip_visible = true;
                                        else
                                            Form1.m_custom_amad_last_values[i].trip_visible = false;

                                        if (cells_array[7].ToUpper() == ("TRUE"))
                                            Form1.m_custom_amad_last_values[i].aux1_visible = true;
                                        else
                                            Form1.m_custom_amad_last_values[i].aux1_visible = false;

                                        if (cells_array[8].ToUpper() == ("TRUE"))
                                            Form1.m_custom_amad_last_values[i].aux2_visible = true;
                                        else
                                            Form1.m_custom_amad_last_values[i].aux2_visible = false;

                                        Form1.m_custom_amad_last_values[i].LL =
                                            (ushort)PICkitS.Utilities.Convert_Value_To_Int(cells_array[9]);
                                        Form1.m_custom_amad_last_values[i].UL =
                                            (ushort)PICkitS.Utilities.Convert_Value_To_Int(cells_array[10]);
                                    }
                                }
                            }
                        }
                    }
                    done = true;

                    sr.Close();

                    //Adjust the settings to make sure nothing is out of bounds
                    perform_sanity_check_on_settings();
                }
            }
            catch
            {
                if (sr != null)
                {
                    sr.Close();
                }
                done = false;
            }

            return done;
        }

        public static bool read_custom_preference_file()
        {
            bool    done = false;

            OpenFileDialog  openFiledialog1 = new OpenFileDialog();            

            openFiledialog1.Filter = ("Custom Preference File (*.cpf)|*.cpf");
            String directory = System.IO.Directory.GetCurrentDirectory();
            openFiledialog1.InitialDirectory = directory;
            openFiledialog1.RestoreDirectory = true;
            
            if (openFiledialog1.ShowDialog() == DialogResult.OK)
            {
                StreamReader sr = null;

                try
                {
                    if (File.Exists(openFiledialog1.FileName))
                    {
                        sr = File.OpenText(openFiledialog1.FileName);

                        String line = "";
                        String delimitors = " \t";

                        char[] delimitor_array = delimitors.ToCharArray();
                        string[] cells_array;

                        while (sr.Peek() >= 0)
                        {
                            line = sr.ReadLine();

                            //Parse each applicable line
                            cells_array = line.Split(delimitor_array);

                            //Skip any comments and empty lines
                            if (cells_array[0] == ";")
                                continue;
                            if (cells_array[0] == "")
                                continue;

                            Form1.m_first_time_displayed.custom = false;
                            line = sr.ReadLine();
                            line = sr.ReadLine();
                            
                            cells_array = line.Split(delimitor_array,
                                                     StringSplitOptions.RemoveEmptyEntries);
                            if (cells_array[0].ToUpper() == "Slave_Address(Hex)".ToUpper())
                                Form1.CUSTOM_SLAVE_ADDRESS = (byte)PICkitS.Utilities.Convert_Value_To_Int("0x" + cells_array[2]);

                            line = sr.ReadLine();
                            
                            cells_array = line.Split(delimitor_array,
                                                     StringSplitOptions.RemoveEmptyEntries);
                            if (cells_array[0].ToUpper() == "Total_Num_Sensors".ToUpper())
                                Form1.NUM_CUSTOM_SENSORS = (byte)PICkitS.Utilities.Convert_Value_To_Int(cells_array[2]);

                            //Must be less than the max number of sensors on a device
                            if (Form1.NUM_CUSTOM_SENSORS > Form1.MAX_NUM_SENSORS)
                            {
                                String      message;

                                message = string.Format("Error: Number of custom sensors is greater than {0}." +
                                            "\n\nClose mTouch application, delete file '{1}', and restart.",
                                                        Form1.MAX_NUM_SENSORS, openFiledialog1.FileName);
                                System.Windows.Forms.MessageBox.Show(message);
                                Form1.NUM_CUSTOM_SENSORS = 1;
                                break;
                            }

                            line = sr.ReadLine();
                            
                            cells_array = line.Split(delimitor_array,
                                                     StringSplitOptions.RemoveEmptyEntries);
                            if (cells_array[0].ToUpper() == "Start_Gauge_Index".ToUpper())
                                Form1.m_custom_settings.lower_gauge_index = (byte)PICkitS.Utilities.Convert_Value_To_Int(cells_array[2]);

                            line = sr.ReadLine();
                            
                            cells_array = line.Split(delimitor_array,
                                                     StringSplitOptions.RemoveEmptyEntries);
                            if (cells_array[0].ToUpper() == "End_Gauge_Index".ToUpper())
                                Form1.m_custom_settings.upper_gauge_index = (byte)((byte)PICkitS.Utilities.Convert_Value_To_Int(cells_array[2]) + 1);

                            for (int i = 0; i < 4; i++)
                            {
                                line = sr.ReadLine();
                            }

                            for (int i = 0; i < Form1.NUM_CUSTOM_SENSORS; i++)
                            {
                                //Parse each applicable line
                                line = sr.ReadLine();
                                cells_array = line.Split(delimitor_array,
                                                            StringSplitOptions.RemoveEmptyEntries);

                                Form1.m_custom_last_values[i].DisplayName = cells_array[0];

                                Form1.m_custom_last_values[i].guardband =
                                    (ushort)PICkitS.Utilities.Convert_Value_To_Int(cells_array[1]);
                                Form1.m_custom_last_values[i].trip =
                                    (ushort)PICkitS.Utilities.Convert_Value_To_Int(cells_array[2]);
                                Form1.m_custom_last_values[i].aux1 =
                                    (ushort)PICkitS.Utilities.Convert_Value_To_Int(cells_array[3]);
                                Form1.m_custom_last_values[i].aux2 =
                                    (ushort)PICkitS.Utilities.Convert_Value_To_Int(cells_array[4]);

                                if (cells_array[5].ToUpper() == ("TRUE"))
                                    Form1.m_custom_last_values[i].guardband_visible = true;
                                else
                                    Form1.m_custom_last_values[i].guardband_visible = false;

                                if (cells_array[6].ToUpper() == ("TRUE"))
                                    Form1.m_custom_last_values[i].trip_visible = true;
                                else
                                    Form1.m_custom_last_values[i].trip_visible = false;

                                if (cells_array[7].ToUpper() == ("TRUE"))
                                    Form1.m_custom_last_values[i].aux1_visible = true;
                                else
                                    Form1.m_custom_last_values[i].aux1_visible = false;

                                if (cells_array[8].ToUpper() == ("TRUE"))
                                    Form1.m_custom_last_values[i].aux2_visible = true;
                                else
                                    Form1.m_custom_last_values[i].aux2_visible = false;

                                Form1.m_custom_last_values[i].LL =
                                    (ushort)PICkitS.Utilities.Convert_Value_To_Int(cells_array[9]);
                                Form1.m_custom_last_values[i].UL =
                                    (ushort)PICkitS.Utilities.Convert_Value_To_Int(cells_array[10]);
                            }
                        }
                        done = true;

                        sr.Close();
                    }
                }
                catch
                {
                    if (sr != null)
                    {
                        sr.Close();
                    }
                    done = false;
                }
            }

            openFiledialog1.Dispose();
            return done;
        }

        public static bool read_custom_amad_preference_file()
        {
            bool done = false;

            OpenFileDialog openFiledialog1 = new OpenFileDialog();

            openFiledialog1.Filter = ("Custom Preference File (*.mt2)|*.mt2");
            String directory = System.IO.Directory.GetCurrentDirectory();
            openFiledialog1.InitialDirectory = directory;
            openFiledialog1.RestoreDirectory = true;

            if (openFiledialog1.ShowDialog() == DialogResult.OK)
            {
                StreamReader sr = null;

                try
                {
                    if (File.Exists(openFiledialog1.FileName))
                    {
                        sr = File.OpenText(openFiledialog1.FileName);

                        String line = "";
                        String delimitors = " \t";

                        char[] delimitor_array = delimitors.ToCharArray();
                        string[] cells_array;

                        while (sr.Peek() >= 0)
                        {
                            line = sr.ReadLine();

                            //Parse each applicable line
                            cells_array = line.Split(delimitor_array);

                            //Skip any comments and empty lines
                            if (cells_array[0] == ";")
                                continue;
                            if (cells_array[0] == "")
                                continue;

                            Form1.m_first_time_displayed.custom_amad = false;
                            line = sr.ReadLine();
                            line = sr.ReadLine();
                            cells_array = line.Split(delimitor_array,
                                                     StringSplitOptions.RemoveEmptyEntries);
                            if (cells_array[0].ToUpper() == "Total_Num_Sensors".ToUpper())
                                Form1.NUM_AMAD_CUSTOM_SENSORS = (byte)PICkitS.Utilities.Convert_Value_To_Int(cells_array[2]);

                            //Must be less than the max number of sensors on a device
                            if (Form1.NUM_AMAD_CUSTOM_SENSORS > Form1.MAX_NUM_SENSORS)
                            {
                                String message;

                                message = string.Format("Error: Number of custom sensors is greater than {0}." +
                                            "\n\nClose mTouch application, delete file '{1}', and restart.",
                                                        Form1.MAX_NUM_SENSORS, openFiledialog1.FileName);
                                System.Windows.Forms.MessageBox.Show(message);
                                Form1.NUM_AMAD_CUSTOM_SENSORS = 1;
                                break;
                            }

                            line = sr.ReadLine();
                            cells_array = line.Split(delimitor_array,
                                                     StringSplitOptions.RemoveEmptyEntries);
                            if (cells_array[0].ToUpper() == "Start_Gauge_Index".ToUpper())
                                Form1.m_custom_amad_settings.lower_gauge_index = (byte)PICkitS.Utilities.Convert_Value_To_Int(cells_array[2]);

                            line = sr.ReadLine();
                            cells_array = line.Split(delimitor_array,
                                                     StringSplitOptions.RemoveEmptyEntries);
                            if (cells_array[0].ToUpper() == "End_Gauge_Index".ToUpper())
                                Form1.m_custom_amad_settings.upper_gauge_index = (byte)((byte)PICkitS.Utilities.Convert_Value_To_Int(cells_array[2]) + 1);

                            //Sensor_Indices
                            line = sr.ReadLine();
                            line = sr.ReadLine();
                            line = sr.ReadLine();
                            cells_array = line.Split(delimitor_array,
                                                     StringSplitOptions.RemoveEmptyEntries);
                            if (cells_array[0].ToUpper() == "Sensor_Indices".ToUpper())
                            {
                                for (int i = 0; i < Form1.NUM_AMAD_CUSTOM_SENSORS; i++)
                                {
                                    Form1.m_custom_amad_sensor_array[i] = Convert.ToByte(cells_array[i + 2], 16);
                                }
                            }

                            for (int i = 0; i < 4; i++)
                            {
                                line = sr.ReadLine();
                            }

                            for (int i = 0; i < Form1.NUM_AMAD_CUSTOM_SENSORS; i++)
                            {
                                //Parse each applicable line
                                line = sr.ReadLine();
                                cells_array = line.Split(delimitor_array,
                                                            StringSplitOptions.RemoveEmptyEntries);

                                Form1.m_custom_amad_last_values[i].DisplayName = cells_array[0];

                                Form1.m_custom_amad_last_values[i].guardband =
                                    (ushort)PICkitS.Utilities.Convert_Value_To_Int(cells_array[1]);
                                Form1.m_custom_amad_last_values[i].trip =
                                    (ushort)PICkitS.Utilities.Convert_Value_To_Int(cells_array[2]);
                                Form1.m_custom_amad_last_values[i].aux1 =
                                    (ushort)PICkitS.Utilities.Convert_Value_To_Int(cells_array[3]);
                                Form1.m_custom_amad_last_values[i].aux2 =
                                    (ushort)PICkitS.Utilities.Convert_Value_To_Int(cells_array[4]);

                                if (cells_array[5].ToUpper() == ("TRUE"))
                                    Form1.m_custom_amad_last_values[i].guardband_visible = true;
                                else
                                    Form1.m_custom_amad_last_values[i].guardband_visible = false;

                                if (cells_array[6].ToUpper() == ("TRUE"))
                                    Form1.m_custom_amad_last_values[i].trip_visible = true;
                                else
                                    Form1.m_custom_amad_last_values[i].trip_visible = false;

                                if (cells_array[7].ToUpper() == ("TRUE"))
                                    Form1.m_custom_amad_last_values[i].aux1_visible = true;
                                else
                                    Form1.m_custom_amad_last_values[i].aux1_visible = false;

                                if (cells_array[8].ToUpper() == ("TRUE"))
                                    Form1.m_custom_amad_last_values[i].aux2_visible = true;
                                else
                                    Form1.m_custom_amad_last_values[i].aux2_visible = false;

                                Form1.m_custom_amad_last_values[i].LL =
                                    (ushort)PICkitS.Utilities.Convert_Value_To_Int(cells_array[9]);
                                Form1.m_custom_amad_last_values[i].UL =
                                    (ushort)PICkitS.Utilities.Convert_Value_To_Int(cells_array[10]);
                            }
                        }
                        done = true;

                        sr.Close();
                    }
                }
                catch
                {
                    if (sr != null)
                    {
                        sr.Close();
                    }
                    done = false;
                }
            }

            openFiledialog1.Dispose();
            return done;
        }

        #endregion

        #region Private Methods

        private static bool ReadRawAvg(byte p_slave_addr, byte p_index, byte p_num_sensors, ref byte[] p_data_array)
        {
            bool    status;
            
            status = PICkitS.mTouchCap.ReadRawAvg(p_slave_addr, p_index, p_num_sensors, ref p_data_array);
            if(status == false)
            {
                reset_pksa();
            }
            
            return(status);
        }

        internal static bool ReadAllData(byte p_slave_addr, byte p_index, byte p_num_sensors, ref byte[] p_data_array)
        {
            bool    status;
            
           
            status = PICkitS.mTouchCap.ReadAllData(p_slave_addr, p_index, p_num_sensors, ref p_data_array);
            
            if(status == false)
            {
                reset_pksa();
            }
            
            return(status);
        }

        internal static bool ReadNumSensors(byte p_slave_addr, ref byte p_num_sensors)
        {
            bool        status;

            status = PICkitS.mTouchCap.ReadNumSensors(p_slave_addr, ref p_num_sensors);

            if (status == false)
            {
                reset_pksa();
            }

            if (p_num_sensors == 0xFF)
            {
                status = false;
            }

            return(status);
        }

        internal static bool WriteTripGuardband(byte p_slave_addr, byte p_index, ushort p_trip, ushort p_guardband)
        {
            bool    done = false;

            byte[]  array = new byte[8];

            switch (Form1.m_board_type)
            {
                case (Form1.BOARD_TYPE.AMAD_GAMEPAD):
                case (Form1.BOARD_TYPE.AMAD_CALCULATOR):
                case (Form1.BOARD_TYPE.AMAD_SLIDER):
                case (Form1.BOARD_TYPE.AMAD_CUSTOM):
                    {
                        if(PICkitS.mTouch2.Write_Trip_Value(p_index, p_trip) && PICkitS.mTouch2.Write_Gdbnd_Value(p_index, p_guardband))
                                {
                                    done = true;
                                }
                    }
                    break;

                default:
                    {
                        if (PICkitS.mTouchCap.WriteTripGuardband(p_slave_addr, p_index, p_trip, p_guardband))
                        {
                            if (ReadAllData(p_slave_addr, p_index, 1, ref array))
                            {
                                if((array[4] == (byte)(p_trip >> 8))
                                        && (array[5] == (byte)p_trip)
                                        && (array[6] == (byte)(p_guardband >> 8))
                                        && (array[7] == (byte)p_guardband))                                        
                                {
                                    done = true;
                                }
                                else
                                {
                                    Form1.m_sensor_data_mutex.WaitOne();

                                    Form1.m_sensor_data[p_index].trip
                                        = (ushort)(array[5] + (array[4] << 8));
                                    Form1.m_sensor_data[p_index].guardband
                                        = (ushort)(array[7] + (array[6] << 8));
                                    
                                    Form1.m_sensor_data_mutex.ReleaseMutex();

                                    //This is a little heavy handed, but we need to be sure that we are in sync
                                    //NOTE:  This will cause an issue in the up or down arrows when the trip
                                    //...button is pressed previously - which would causethe popup to 'take control'
                                    if (GaugePopup.m_thread_update_popup_textbox != null)
                                    {
                                        GaugePopup.m_thread_update_popup_textbox.BeginInvoke(1, Form1.m_sensor_data[p_index].trip, null, null);
                                        GaugePopup.m_thread_update_popup_textbox.BeginInvoke(0, Form1.m_sensor_data[p_index].guardband, null, null);
                                    }
                                }
                            }
                            else
                            {
                                reset_pksa();
                            }
                        }
                        else
                        {
                            reset_pksa();
                        }
                    }
                    break;
            }
                        
            return(done);
        }

        public static void autoscale_gauge(int p_index, ref ushort p_lower_limit, ref ushort p_upper_limit)
        {
            double  percent;
            int     lower_limit,
                    upper_limit;

            //Defaults
            lower_limit = 0;
            percent = 0.8;
            upper_limit = 80000;

            switch (Form1.m_board_type)
            {
                case (Form1.BOARD_TYPE.AMAD_GAMEPAD):
                case (Form1.BOARD_TYPE.AMAD_CALCULATOR):
                case (Form1.BOARD_TYPE.AMAD_SLIDER):
                case (Form1.BOARD_TYPE.AMAD_CUSTOM):
                    lower_limit = (int)(Form1.m_sensor_data[p_index].avg * 0.97);
                    upper_limit = (int)(Form1.m_sensor_data[p_index].avg * 1.006);
                    break;

                case (Form1.BOARD_TYPE.KEYPAD):
                case (Form1.BOARD_TYPE.SLIDER):
                case (Form1.BOARD_TYPE.CUSTOM):
                    lower_limit = (int)(Form1.m_sensor_data[p_index].avg * 0.98);
                    upper_limit = (int)(Form1.m_sensor_data[p_index].avg * 1.002);
                    break;

                case (Form1.BOARD_TYPE.WHEEL):
                    lower_limit = (int)(Form1.m_sensor_data[p_index].avg * 0.85);
                    upper_limit = (int)(Form1.m_sensor_data[p_index].avg * 1.007);
                    break;

                case (Form1.BOARD_TYPE.BUTTON_4):
                    lower_limit = 0;
                    percent = 1.05;
                    upper_limit = (int)(Form1.m_sensor_data[p_index].avg * percent);
                    break;
            }

            if (upper_limit > ushort.MaxValue)
            {
                upper_limit = ushort.MaxValue;
            }

            // Move the limit that will be farther from the current limit first
            if (lower_limit > Form1.m_sensor_data[p_index].UL)
            {
                Form1.m_thread_update_upper_limit.Invoke(p_index, (ushort)(upper_limit));
                Form1.m_thread_update_lower_limit.Invoke(p_index, (ushort)(lower_limit));
            }
            else
            {
                Form1.m_thread_update_lower_limit.Invoke(p_index, (ushort)(lower_limit));
                Form1.m_thread_update_upper_limit.Invoke(p_index, (ushort)(upper_limit));
            }

            p_lower_limit = (ushort)lower_limit;
            p_upper_limit = (ushort)upper_limit;
            
            // display update
            if (Form1.m_gaugepopup_is_open && (p_index == Form1.m_selected_gauge_index_by_name))
            {
                GaugePopup.m_thread_load_pointer_data_from_main_form.BeginInvoke(
                            p_index, false, null, null);
            }

            if (GaugePopup.m_chartpopup_is_open && (p_index == Form1.m_selected_gauge_index_by_name))
            {
                Chart.m_thread_update_limits.BeginInvoke(
                            (ushort)lower_limit, (ushort)upper_limit, null, null);
            }
        }

        public static void Autoscale_All()
        {
            ushort  lower_limit = 0;     //Not Used  
            ushort  upper_limit = 1000;   //Not Used

            for (int i = Form1.m_settings.lower_gauge_index; i < Form1.m_settings.upper_gauge_index; i++)
            {
                autoscale_gauge(i, ref lower_limit, ref upper_limit);
            }
        }

        // A write failed: close the file, and ignore that closing flushes again and fails too
        private static void close_after_error(StreamWriter p_writer)
        {
            if (p_writer != null)
            {
                try
                {
                    p_writer.Close();
                }
                catch
                {
                }
            }
        }

        private static void reset_pksa()
        {
            //Drop out of send/receive mode.  
            //Ignores error messages
            PICkitS.Device.Clear_Comm_Errors();
        }

        public static bool get_PickitS_info(ref String p_version, ref FileVersionInfo p_fversioninfo)
        {
            String dll_file;
            
            bool status = false;

            //Get PickitS version and file version info from PickitS.dll
            String directory = System.IO.Directory.GetCurrentDirectory();
            dll_file = Path.Combine(directory, "PICkitS.dll");
            if (File.Exists(dll_file))
            {
                status = true;
                FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(dll_file);
                
                p_fversioninfo = versionInfo;
                p_version = versionInfo.FileVersion;
            }

            return (status);
        }

        public static bool return_fw_version(ref UInt16 p_version, ref string p_str_fw_ver)
        {
            bool    done = false;

            //Dummy array for command line call
            byte[] blank_data = new byte[65];

            if (Form1.m_device_type == "PKSA")
            {
                if (PICkitS.Basic.Get_Status_Packet(ref blank_data))
                {
                    p_version = (UInt16)((blank_data[4] << 8) + blank_data[3]);
                    p_str_fw_ver = String.Format("0x{0:X4}", p_version);
                    done = true;
                }
            }

            return (done);
        }

        #endregion
    }
}
