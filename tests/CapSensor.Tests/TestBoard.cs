using System;
using System.IO;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CapSensor.Tests
{
    // A board file for the PICkitS stand-in, in a folder of its own that is also the current directory
    internal static class TestBoard
    {
        /// <summary>
        /// Replaced by every Use, as is the current directory, so the assembly runs tests one at a
        /// time.
        /// </summary>
        public static string Folder;

        // Sensors 0 .. p_count - 1, each "index raw avg trip guardband"
        public static string Use(int p_count, Func<int, string> p_sensor, params string[] p_more_lines)
        {
            Folder = Path.Combine(Path.GetTempPath(), "mtouch-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            Directory.SetCurrentDirectory(Folder);

            string path = Path.Combine(Folder, "board.txt");
            // Plain(2) writes "0 600 620 50 20" and "1 601 621 50 20", then any extra lines.
            File.WriteAllLines(path, Enumerable.Range(0, p_count).Select(i => i + " " + p_sensor(i)).Concat(p_more_lines));
            Environment.SetEnvironmentVariable("PICKITS_BOARD", path);
            return path;
        }

        public static string Plain(int p_count)
        {
            return Use(p_count, i => (600 + i) + " " + (620 + i) + " 50 20");
        }

        public static void None()
        {
            Use(0, i => "");
            // Leaves an empty board.txt with the path unset.
            Environment.SetEnvironmentVariable("PICKITS_BOARD", null);
        }

        // The cells of sensor p_index's line
        public static string[] Line(string p_path, int p_index)
        {
            // Throws if no line's first cell is p_index.
            return File.ReadAllLines(p_path).Select(l => l.Split(' ')).First(c => c[0] == p_index.ToString());
        }
    }
}
