using System.Windows.Forms;

namespace CapSensor
{
    /// <summary>
    /// The popup window of a single gauge, a part of the full tool that this source does not hold.
    /// Only the members that the main window's code reads; the window is never open here.
    /// </summary>
    public class GaugePopup : Form
    {
        public static bool m_chartpopup_is_open = false;

        public static thread_update_popup_textbox m_thread_update_popup_textbox;
        public static thread_load_pointer_data_from_main_form m_thread_load_pointer_data_from_main_form;
    }
}
