using System.Drawing;

namespace CapSensor.Properties
{
    /// <summary>
    /// The program's images. The 4-Button board's "meatball" art is not part of this
    /// source: Meatball_White_Teal is a blank placeholder of the same role.
    /// </summary>
    internal class Resources
    {
        internal static Bitmap Meatball_White_Teal
        {
            get { return new Bitmap(64, 64); }
        }
    }
}
