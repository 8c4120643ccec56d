using System.Windows.Forms;

namespace CapSensor
{
    /// <summary>
    /// The chart window of a single sensor, a part of the full tool that this source does not hold.
    /// Only the members that the main window's code reads; the window is never open here.
    /// </summary>
    public class Chart : Form
    {
        public static thread_update_limits m_thread_update_limits;
    }
}
