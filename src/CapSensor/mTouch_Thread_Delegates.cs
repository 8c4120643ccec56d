/*
 * Declares the delegate types of the CapSensor namespace, each a named method signature returning
 * void, grouped by banner comments into limit, name, pointer, gauge, toggle, display and save
 * families. The declarations hold no logic of their own: a caller creates an instance by binding
 * any method whose parameter list matches, then invokes it. All results come back only through the
 * ref parameters of the one signature that has them.
 */
using Dundas.Gauges.WinControl;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// This file contains the declaraion for various thread calls that can be made
/// </summary>
namespace CapSensor
{
//	####################################################
	public delegate void thread_Light_Correct_Demo_Board_Object(int p_index);
//	####################################################
	public delegate void thread_launch_graphic();
	public delegate void thread_close_popup_window();
//	####################################################
	public delegate void thread_update_upper_limit(int p_index, ushort p_value);
	public delegate void thread_update_lower_limit(int p_index, ushort p_value);
	/// <summary>
	/// Lower comes before upper; both are ushort, so arguments swapped by a caller still compile
	/// and nothing here catches the mistake.
	/// </summary>
	public delegate void thread_update_limits(ushort p_lower_value, ushort p_upper_value);
	public delegate void thread_update_popup_textbox(int p_index, ushort p_value);
//	####################################################
	public delegate void thread_update_title(string p_name);
	public delegate void thread_update_display_name(int p_index, string p_name);
//	####################################################
	public delegate void thread_update_aux2_pointer(int p_index, ushort p_value, bool p_visible);
	public delegate void thread_update_aux1_pointer(int p_index, ushort p_value, bool p_visible);
	public delegate void thread_update_guardband_pointer(int p_index, bool p_write_ee, ushort p_value, bool p_visible);
	public delegate void thread_update_trip_pointer(int p_index, bool p_write_ee, ushort p_value, bool p_visible);
//	####################################################
	public delegate void thread_post_message_box(string p_msg);
	public delegate void thread_remove_all_gauges();
//	####################################################
	public delegate void thread_load_pointer_data_from_main_form(int p_index, bool p_delay);
	/// <summary>
	/// The target writes results back in place through eleven ref parameters: four pointer values,
	/// then their four visibility flags in the same trip, guardband, aux1, aux2 order, then LL, UL
	/// and the name. Each argument must be a definitely assigned variable before the call, as ref
	/// requires.
	/// </summary>
	public delegate void thread_get_pointer_data_for_this_index(int p_index, ref ushort p_trip, ref ushort p_guardband, ref ushort p_aux1, ref ushort p_aux2, ref bool p_trip_visible, ref bool p_guardband_visible, ref bool p_aux1_visible, ref bool p_aux2_visible, ref ushort p_LL, ref ushort p_UL, ref string p_name);
//	####################################################
	public delegate void thread_add_gauge_to_high_end();
	public delegate void thread_add_gauge_to_low_end();
	public delegate void thread_enable_add_high(bool p_enable);
	public delegate void thread_remove_gauge_from_high_end();
	public delegate void thread_remove_gauge_from_low_end();
	public delegate void thread_change_sensor_count(byte p_count);
	/// <summary>
	/// Button and state are plain ints, so nothing in the signature restricts their range.
	/// </summary>
	public delegate void thread_change_button_state(gauge_indexes p_gauge, int p_button, int p_state);
	public delegate void thread_Update_Status_Label(string p_label);
	public delegate void thread_update_gauge_limit_textboxes();
	public delegate void thread_change_nav_display(bool p_display, bool p_reset_display);
//	####################################################
	public delegate void thread_toggle_polling(bool p_toggle);
	public delegate void thread_toggle_trip_color_change_enable(bool p_enable);
	/// <summary>
	/// Color is a System.Drawing struct, so the target receives its own copy of the value.
	/// </summary>
	public delegate void thread_toggle_raw_pointer_color(int p_index, Color p_color, string p_str);
	public delegate void thread_toggle_name_array_readonly_setting(bool p_value);
//	####################################################
	public delegate void thread_zero_out_gauge();
	public delegate void thread_clear_state_indicators();
	public delegate void thread_clear_chart();
	/// <summary>
	/// Takes a double, unlike the ushort readings in the pointer and limit signatures.
	/// </summary>
	public delegate void thread_update_graph(double p_value);
	public delegate void thread_ramp_up_gauge();
	public delegate void thread_write_fw();
	public delegate void thread_set_color_of_all_gauges_to_red();
//	####################################################
	public delegate void thread_Change_Gauges_To_Defined_Setting(gauge_indexes p_index);
	public delegate void thread_save_custom_sensor_names();
	public delegate void thread_save_custom_amad_sensor_names();
	public delegate void thread_copy_custom_last_values_to_current_display();
	public delegate void thread_copy_custom_amad_last_values_to_current_display();
	public delegate void thread_load_help_file();
	public delegate void thread_determine_button_state();
	public delegate void thread_determine_button_state_old();
//	####################################################
}
