using System.Windows.Forms;

namespace CapSensor
{
    /// <summary>
    /// The help window, a part of the full tool that this source does not hold.
    /// Only the members that the Board window reads; the window is never open here.
    /// </summary>
    public class mTouchHelp : Form
    {
        public static thread_load_help_file m_thread_load_help_file;
    }
}
