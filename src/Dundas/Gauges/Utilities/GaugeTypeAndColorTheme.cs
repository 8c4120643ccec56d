/*
 * Two enums select a gauge shape, Circular, Linear or All, and one of five named color themes.
 */
using Dundas.Gauges.WinControl;
using System.Drawing.Printing;

namespace Dundas.Gauges.Utilities
{
    public enum GaugeType
    {
        Circular,
        Linear,
        All
    }

    public enum GaugeColorTheme
    {
        PaleBlue,
        Midnight,
        SimpleBlack,
        PaleGrey,
        ElectricBlue
    }
}
