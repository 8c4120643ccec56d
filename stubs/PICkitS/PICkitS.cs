// Stand-in for Microchip's PICkitS library (PICkitS.dll) and the PICkit Serial Analyzer
// with the mTouch board behind it. The board is the text file named by the environment
// variable PICKITS_BOARD, read again at every call: one line per sensor,
// "index raw avg trip guardband", an optional "fw 0xNNNN" line (the firmware version),
// and the lines this library writes itself: "group id id ..." (the MT2 user-defined
// sensor group) and "vdd 5.0" / "vdd external" (the supply). No variable or no file:
// no device, and every call answers false. Words are sent big-endian, as on the I2C bus.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace PICkitS
{
    internal static class Board
    {
        private static readonly char[] DELIMITORS = { ' ', '\t' };

        // The board's lines split into cells; null when there is no device
        internal static List<string[]> Read()
        {
            string path = Environment.GetEnvironmentVariable("PICKITS_BOARD");
            List<string[]> lines = new List<string[]>();

            try
            {
                if (String.IsNullOrEmpty(path) || !File.Exists(path))
                {
                    return null;
                }

                foreach (string line in File.ReadAllLines(path))
                {
                    string[] cells = line.Split(DELIMITORS, StringSplitOptions.RemoveEmptyEntries);
                    if (cells.Length > 0)
                    {
                        lines.Add(cells);
                    }
                }
            }
            catch (IOException)
            {
                return null;
            }

            return lines;
        }

        internal static void Write(List<string[]> p_board)
        {
            List<string> lines = new List<string>();
            foreach (string[] cells in p_board)
            {
                lines.Add(String.Join(" ", cells));
            }
            File.WriteAllLines(Environment.GetEnvironmentVariable("PICKITS_BOARD"), lines);
        }

        internal static List<string[]> Sensors(List<string[]> p_board)
        {
            List<string[]> sensors = new List<string[]>();
            foreach (string[] cells in p_board)
            {
                if (cells.Length >= 5 && Char.IsDigit(cells[0][0]))
                {
                    sensors.Add(cells);
                }
            }
            return sensors;
        }

        internal static string[] Sensor(List<string[]> p_board, int p_index)
        {
            foreach (string[] cells in Sensors(p_board))
            {
                if (Utilities.Convert_Value_To_Int(cells[0]) == p_index)
                {
                    return cells;
                }
            }
            return null;
        }

        internal static string[] Line(List<string[]> p_board, string p_key)
        {
            foreach (string[] cells in p_board)
            {
                if (cells[0] == p_key)
                {
                    return cells;
                }
            }
            return null;
        }

        // Replaces (or adds) the line that starts with p_key
        internal static bool Set_Line(string p_key, params string[] p_values)
        {
            List<string[]> board = Read();
            if (board == null)
            {
                return false;
            }

            string[] line = new string[p_values.Length + 1];
            line[0] = p_key;
            p_values.CopyTo(line, 1);
            board.RemoveAll(cells => cells[0] == p_key);
            board.Add(line);
            Write(board);
            return true;
        }

        // Writes field 3 (trip) or 4 (guardband) of a sensor
        internal static bool Write_Field(int p_index, int p_field, ushort p_value)
        {
            List<string[]> board = Read();
            string[] sensor = (board == null) ? null : Sensor(board, p_index);
            if (sensor == null)
            {
                return false;
            }

            sensor[p_field] = p_value.ToString();
            Write(board);
            return true;
        }

        // The first p_fields values of sensors p_index.. p_index + p_num - 1, field by field
        internal static bool Read_Fields(byte p_index, byte p_num, int p_fields, ref byte[] p_data)
        {
            List<string[]> board = Read();
            if (board == null)
            {
                return false;
            }

            if (p_data.Length < p_num * p_fields * 2)
            {
                p_data = new byte[p_num * p_fields * 2];
            }

            for (int k = 0; k < p_num; k++)
            {
                string[] sensor = Sensor(board, p_index + k);
                if (sensor == null)
                {
                    return false;
                }

                for (int field = 0; field < p_fields; field++)
                {
                    int value = Utilities.Convert_Value_To_Int(sensor[field + 1]);
                    p_data[2 * (field * p_num + k)] = (byte)(value >> 8);
                    p_data[2 * (field * p_num + k) + 1] = (byte)value;
                }
            }
            return true;
        }
    }

    /// <summary>
    /// These calls only record the supply choice as the board file's "vdd" line, and no voltage
    /// reaches any board. The real library sets the supply that the PICkit Serial Analyzer gives
    /// its target.
    /// </summary>
    public static class I2CM
    {
        public static bool Set_Source_Voltage(float p_voltage)
        {
            return Board.Set_Line("vdd", p_voltage.ToString("0.0", CultureInfo.InvariantCulture));
        }

        public static bool Tell_PKSA_To_Use_External_Voltage_Source()
        {
            return Board.Set_Line("vdd", "external");
        }
    }

    /// <summary>
    /// Every p_slave_addr in this class is ignored, since all calls answer from the one board file.
    /// The real library addresses its I2C requests to the slave at that address.
    /// </summary>
    public static class mTouchCap
    {
        // All raw values, then all averages
        public static bool ReadRawAvg(byte p_slave_addr, byte p_index, byte p_num_sensors, ref byte[] p_data_array)
        {
            return Board.Read_Fields(p_index, p_num_sensors, 2, ref p_data_array);
        }

        // All raw values, then all averages, all trips and all guardbands
        public static bool ReadAllData(byte p_slave_addr, byte p_index, byte p_num_sensors, ref byte[] p_data_array)
        {
            return Board.Read_Fields(p_index, p_num_sensors, 4, ref p_data_array);
        }

        public static bool ReadNumSensors(byte p_slave_addr, ref byte p_num_sensors)
        {
            List<string[]> board = Board.Read();
            if (board == null)
            {
                return false;
            }

            p_num_sensors = (byte)Board.Sensors(board).Count;
            return true;
        }

        public static bool WriteTripGuardband(byte p_slave_addr, byte p_index, ushort p_trip, ushort p_guardband)
        {
            return Board.Write_Field(p_index, 3, p_trip) && Board.Write_Field(p_index, 4, p_guardband);
        }
    }

    public static class mTouch2
    {
        private const byte USER_DEFINED_GROUP = 0x80;

        // The fixed groups are the board's first sensors; 0x80 is the user-defined group.
        // p_knob_readings: touch bits (bytes 0-3, little-endian) and the slider position (byte 4)
        public static bool Get_Sensor_Data(byte p_group, byte p_num_sensors, ref ushort[] p_raw, ref ushort[] p_avg,
                                           ref ushort[] p_trip, ref ushort[] p_guardband, ref byte[] p_knob_readings)
        {
            List<string[]> board = Board.Read();
            if (board == null)
            {
                return false;
            }

            string[] group = Board.Line(board, "group");
            if (p_group == USER_DEFINED_GROUP && (group == null || group.Length <= p_num_sensors))
            {
                return false;
            }

            if (p_raw.Length < p_num_sensors)
            {
                p_raw = new ushort[p_num_sensors];
                p_avg = new ushort[p_num_sensors];
                p_trip = new ushort[p_num_sensors];
                p_guardband = new ushort[p_num_sensors];
            }

            uint touch = 0;
            int touched = 0;
            double position_sum = 0;

            for (int k = 0; k < p_num_sensors; k++)
            {
                int id = (p_group == USER_DEFINED_GROUP) ? Utilities.Convert_Value_To_Int(group[k + 1]) : k;
                string[] sensor = Board.Sensor(board, id);
                if (sensor == null)
                {
                    return false;
                }

                p_raw[k] = (ushort)Utilities.Convert_Value_To_Int(sensor[1]);
                p_avg[k] = (ushort)Utilities.Convert_Value_To_Int(sensor[2]);
                p_trip[k] = (ushort)Utilities.Convert_Value_To_Int(sensor[3]);
                p_guardband[k] = (ushort)Utilities.Convert_Value_To_Int(sensor[4]);

                // The touch bits and the slider byte are worked out here from the file's numbers:
                // a sensor counts as touched when its average exceeds its raw value by more than
                // its trip, and guardband plays no part. The real call returns what the board's
                // firmware reports.
                if (p_avg[k] - p_raw[k] > p_trip[k])
                {
                    touch |= (uint)1 << k;
                    touched++;
                    position_sum += k + 0.5;
                }
            }

            if (p_knob_readings.Length < 5)
            {
                p_knob_readings = new byte[5];
            }

            p_knob_readings[0] = (byte)touch;
            p_knob_readings[1] = (byte)(touch >> 8);
            p_knob_readings[2] = (byte)(touch >> 16);
            p_knob_readings[3] = (byte)(touch >> 24);
            p_knob_readings[4] = (touched == 0) ? (byte)0 : (byte)Math.Min(255, (int)(position_sum / touched * 256 / p_num_sensors));
            return true;
        }

        public static bool Write_Trip_Value(byte p_index, ushort p_trip)
        {
            return Board.Write_Field(p_index, 3, p_trip);
        }

        public static bool Write_Gdbnd_Value(byte p_index, ushort p_guardband)
        {
            return Board.Write_Field(p_index, 4, p_guardband);
        }

        public static bool Create_User_Defined_Sensor_Group(byte p_num_sensors, ref byte[] p_group_id)
        {
            List<string[]> board = Board.Read();
            if (board == null || p_num_sensors == 0 || p_num_sensors > p_group_id.Length)
            {
                return false;
            }

            string[] ids = new string[p_num_sensors];
            for (int i = 0; i < p_num_sensors; i++)
            {
                if (Board.Sensor(board, p_group_id[i]) == null)
                {
                    return false;
                }
                ids[i] = String.Format("0x{0:X2}", p_group_id[i]);
            }

            return Board.Set_Line("group", ids);
        }

        public static bool Read_User_Defined_Sensor_Group(ref byte p_num_sensors, ref byte[] p_group_id)
        {
            List<string[]> board = Board.Read();
            if (board == null)
            {
                return false;
            }

            string[] group = Board.Line(board, "group");
            p_num_sensors = (group == null) ? (byte)0 : (byte)(group.Length - 1);
            for (int i = 0; i < p_num_sensors; i++)
            {
                p_group_id[i] = (byte)Utilities.Convert_Value_To_Int(group[i + 1]);
            }
            return true;
        }
    }

    public static class Basic
    {
        // The firmware version is in bytes 3 (low) and 4 (high)
        public static bool Get_Status_Packet(ref byte[] p_data)
        {
            List<string[]> board = Board.Read();
            if (board == null)
            {
                return false;
            }

            string[] fw = Board.Line(board, "fw");
            int version = (fw == null || fw.Length < 2) ? 0 : Utilities.Convert_Value_To_Int(fw[1]);
            p_data[3] = (byte)version;
            p_data[4] = (byte)(version >> 8);
            return true;
        }
    }

    public static class Device
    {
        // A simulated bus keeps no error state to clear
        public static void Clear_Comm_Errors()
        {
        }
    }

    public static class Utilities
    {
        // Decimal or 0x-hex text; anything else is 0
        public static int Convert_Value_To_Int(string p_value)
        {
            int value;
            bool hex = p_value.StartsWith("0x", StringComparison.OrdinalIgnoreCase);

            if (Int32.TryParse(hex ? p_value.Substring(2) : p_value, hex ? NumberStyles.AllowHexSpecifier : NumberStyles.AllowLeadingSign,
                               CultureInfo.InvariantCulture, out value))
            {
                return value;
            }
            return 0;
        }
    }
}
