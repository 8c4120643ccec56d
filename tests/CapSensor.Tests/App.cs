using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace CapSensor.Tests
{
    // The program's main window on a UI thread of its own, started as Program.Main starts it,
    // with the Board window it opens
    internal sealed class App : IDisposable
    {
        /// <summary>
        /// Read by the tests only after the Shown event has fired, so it is never seen null
        /// </summary>
        public readonly Form1 Main;
        public readonly Setup Board;
        private readonly Thread m_thread;

        /// <summary>
        /// Resets the shared statics first, so each test starts from the same board, device and
        /// gauge range whatever ran before it
        /// </summary>
        public App()
        {
            // A new start: the state a previous window left in Form1's static fields goes
            Form1.m_board_type = Form1.BOARD_TYPE.KEYPAD;
            Form1.m_device_type = "PKSA";
            Form1.m_sensor_is_attached = false;
            Form1.m_settings.enable_polling = true;
            Form1.m_use_default_trip_and_guardband = false;
            // Lower 0 and upper 1 show a single custom name box: index 0 only
            Form1.m_custom_settings.lower_gauge_index = 0;
            Form1.m_custom_settings.upper_gauge_index = 1;
            Form1.m_custom_amad_settings.lower_gauge_index = 0;
            Form1.m_custom_amad_settings.upper_gauge_index = 1;

            // Assigned on the UI thread; the wait on shown is what makes it safe to read here
            Form1 main = null;
            ManualResetEvent shown = new ManualResetEvent(false);

            m_thread = new Thread(() =>
            {
                main = new Form1();
                main.Shown += delegate { shown.Set(); };
                Application.Run(main);
            });
            // Windows Forms windows and their modal dialogs need a single-threaded apartment
            m_thread.SetApartmentState(ApartmentState.STA);
            m_thread.Start();
            // Fails the test if the window is not shown within 30 seconds
            Assert.True(shown.WaitOne(30000));

            Main = main;
            Board = Field<Setup>(Main, "m_setup");
            Settle();
        }

        public void Do(Action p_action)
        {
            // Blocks until p_action has run on the UI thread; it would block as long as a modal
            // window it opens stays open
            Main.Invoke(p_action);
        }

        public T Do<T>(Func<T> p_function)
        {
            return (T)Main.Invoke(p_function);
        }

        // Runs p_action on the UI thread without waiting: for what opens a modal window
        public void Start(Action p_action)
        {
            // Invoke would not return until the modal window closed, and only this thread can
            // answer it
            Main.BeginInvoke(p_action);
        }

        // A window's private field, as its designer declares it
        public static T Field<T>(object p_window, string p_name)
        {
            // A misspelt name makes GetField return null, and this line then throws
            // NullReferenceException
            return (T)p_window.GetType().GetField(p_name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(p_window);
        }

        public T Board_Control<T>(string p_name)
        {
            return Field<T>(Board, p_name);
        }

        public T Main_Control<T>(string p_name)
        {
            return Field<T>(Main, p_name);
        }

        // Selects a tab of the Board window
        public void Select_Tab(int p_index)
        {
            Do(() => Board_Control<TabControl>("tabControl1").SelectedIndex = p_index);
            Settle();
        }

        // Clicks a point of the control with the X server's pointer, as a user does
        public void Click(Control p_control, float p_x = 0.5F, float p_y = 0.5F)
        {
            // p_x and p_y are fractions of the size: a 200-pixel-wide control with p_x 0.1 is
            // clicked at x 20
            Point point = Do(() => p_control.PointToScreen(new Point((int)(p_control.Width * p_x), (int)(p_control.Height * p_y))));
            Xdotool("mousemove " + point.X + " " + point.Y + " click 1");
            Settle();
        }

        // Answers the file dialog titled p_title: types p_name (in the current directory), then Return
        public void Answer(string p_title, string p_name)
        {
            string search = "search --onlyvisible --maxdepth 1 --name '^" + p_title + "$'";
            // xdotool search exits non-zero while no window matches, so this waits up to about 10
            // seconds for the dialog
            for (int tries = 0; tries < 100 && Xdotool(search) != 0; tries++)
            {
                Thread.Sleep(100);
            }
            Thread.Sleep(500);
            // Clicks 130, 8 inside the window named "File name:" so the typed text goes into the
            // name box
            Xdotool("search --onlyvisible --name '^File name:$' mousemove --window %1 130 8 click 1");
            Xdotool("type --delay 20 '" + p_name + "'");
            // Return is pressed again while the dialog is still visible, at most 10 times
            for (int tries = 0; tries < 10 && Xdotool(search) == 0; tries++)
            {
                Thread.Sleep(300);
                Xdotool("key Return");
                Thread.Sleep(700);
            }
            Settle();
        }

        // Waits until p_condition holds, as a user watching the windows would
        public bool Wait(Func<bool> p_condition)
        {
            // Up to 100 checks 100 ms apart, each run on the UI thread
            for (int tries = 0; tries < 100; tries++)
            {
                if (Do(p_condition))
                {
                    return true;
                }
                Thread.Sleep(100);
            }
            return false;
        }

        public string Status()
        {
            return Do(() => Main_Control<StatusStrip>("statusStrip1").Items[0].Text);
        }

        // The text of the message box the program shows, which is then closed
        public string Message()
        {
            for (int tries = 0; tries < 100; tries++)
            {
                Thread.Sleep(100);
                // The message box form is found by its type name; only a visible one counts
                Form box = Do(() => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm" && f.Visible));
                if (box != null)
                {
                    string text = Field<string>(box, "msgbox_text");
                    Do(() => box.Close());
                    Settle();
                    return text;
                }
            }
            return null;
        }

        public static int Xdotool(string p_arguments)
        {
            Process process = Process.Start(new ProcessStartInfo("xdotool", p_arguments) { UseShellExecute = false, RedirectStandardOutput = true });
            // Output is read to the end before waiting, so a full pipe cannot stall xdotool
            process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return process.ExitCode;
        }

        // Lets the calls the windows queued for each other run
        public void Settle()
        {
            Thread.Sleep(500);
            Do(() => Application.DoEvents());
        }

        public void Dispose()
        {
            Do(() => Main.Close());
            // Gives up after 10 seconds without throwing if the thread has not ended
            m_thread.Join(10000);
        }
    }
}
