// Stand-in for the Dundas Gauge for Windows Forms control (Dundas.Gauges.WinControl),
// with only the types and members the mTouch Diagnostic Tool uses. It paints what it
// holds, plainly: each state indicator at its Location and Size (percent of the control)
// in the colour of the state that holds its Value, an image indicator its named image,
// a text indicator its text, and each linear gauge as a bar with its scale's limits and
// its pointers (a bar from the minimum, or a mark). Serializer.Load applies a template's attributes that
// SerializableContent names to the objects of the same kind that the container holds.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;

namespace Dundas.Gauges.WinControl
{
    public enum BackFrameShape { Rectangular, RoundedRectangle }
    public enum BackFrameStyle { None, Simple }
    public enum GradientType { None, TopBottom }
    public enum ResizeMode { None, AutoFit }
    public enum StateIndicatorStyle { Rectangle, Text }
    public enum LinearPointerType { Marker, Bar }

    public class NamedElement
    {
        // Counts every change of a shown value, so that containers know when to repaint
        internal static int s_version;

        public string Name { get; set; }
    }

    // Indexed by position and by name
    public class NamedCollection<T> : Collection<T> where T : NamedElement, new()
    {
        public T this[string p_name]
        {
            get
            {
                foreach (T item in this)
                {
                    if (item.Name == p_name)
                    {
                        return item;
                    }
                }
                return null;
            }
        }

        public T Add(string p_name)
        {
            T item = new T();
            item.Name = p_name;
            Add(item);
            return item;
        }
    }

    public class GaugeLocation
    {
        public float X { get; set; }
        public float Y { get; set; }
    }

    public class GaugeSize
    {
        public float Width { get; set; }
        public float Height { get; set; }
    }

    public class State : NamedElement
    {
        public State()
        {
            EndValue = 100;
        }

        public double StartValue { get; set; }
        public double EndValue { get; set; }
        public Color FillColor { get; set; }
        public Color FillGradientEndColor { get; set; }
        /// <summary>
        /// States are filled with FillColor alone in this stub: FillGradientEndColor and
        /// FillGradientType are kept but never drawn. Dundas Gauge shades a state between the two
        /// colours when a gradient type is set.
        /// </summary>
        public GradientType FillGradientType { get; set; }
    }

    public class StateIndicator : NamedElement
    {
        private double m_value;

        public StateIndicator()
        {
            Location = new GaugeLocation();
            Size = new GaugeSize();
            States = new NamedCollection<State>();
        }

        public double Value
        {
            get { return m_value; }
            set { m_value = value; s_version++; }
        }

        /// <summary>
        /// Parent is stored but never read here, so Location and Size are always percent of the
        /// whole control. In Dundas Gauge, Parent names the element that the indicator is
        /// positioned inside.
        /// </summary>
        public string Parent { get; set; }
        public GaugeLocation Location { get; private set; }
        public GaugeSize Size { get; private set; }
        public NamedCollection<State> States { get; private set; }
        public StateIndicatorStyle Style { get; set; }
        /// <summary>
        /// ValueSource is stored but never read in this stub, so an indicator shows only what is
        /// set on its Value. In Dundas Gauge it ties the indicator to the named input value in the
        /// container's Values.
        /// </summary>
        public string ValueSource { get; set; }
        public string Image { get; set; }
        public Color ImageTransColor { get; set; }
        public int ZOrder { get; set; }
        public float Angle { get; set; }
        public Color FillColor { get; set; }
        public Font Font { get; set; }
        public ResizeMode ResizeMode { get; set; }
        public string Text { get; set; }
        /// <summary>
        /// No shadow is drawn in this stub, whatever ShadowOffset holds, unlike Dundas Gauge, which
        /// draws elements with a shadow at this offset.
        /// </summary>
        public float ShadowOffset { get; set; }
    }

    public class InputValue : NamedElement
    {
    }

    public class NamedImage : NamedElement
    {
        public Image Image { get; set; }
    }

    public class BackFrame
    {
        public BackFrameShape Shape { get; set; }
        public BackFrameStyle Style { get; set; }
        public Color BackColor { get; set; }
        public Color FrameColor { get; set; }
    }

    public class LinearScale : NamedElement
    {
        public double Minimum { get; set; }
        public double Maximum { get; set; }
        public Color FillColor { get; set; }
        public Color BorderColor { get; set; }
    }

    public class LinearPointer : NamedElement
    {
        private double m_value;

        public LinearPointer()
        {
            Visible = true;
            FillColor = Color.White;
            FillGradientEndColor = Color.Gray;
            BorderColor = Color.Black;
        }

        public double Value
        {
            get { return m_value; }
            set { m_value = value; s_version++; }
        }

        public bool Visible { get; set; }
        public LinearPointerType Type { get; set; }
        public Color FillColor { get; set; }
        public Color FillGradientEndColor { get; set; }
        public Color BorderColor { get; set; }
    }

    // A vertical bar gauge: its scale, and each pointer as a bar from the scale's minimum or a mark
    public class LinearGauge : NamedElement
    {
        public LinearGauge()
        {
            Location = new GaugeLocation();
            Size = new GaugeSize();
            BackFrame = new BackFrame();
            BackFrame.BackColor = Color.White;
            BackFrame.FrameColor = Color.Gray;
            Scales = new NamedCollection<LinearScale>();
            Pointers = new NamedCollection<LinearPointer>();
        }

        public GaugeLocation Location { get; private set; }
        public GaugeSize Size { get; private set; }
        public BackFrame BackFrame { get; private set; }
        public NamedCollection<LinearScale> Scales { get; private set; }
        public NamedCollection<LinearPointer> Pointers { get; private set; }

        internal void Paint(Graphics p_graphics, Rectangle p_rect, Font p_font, Color p_text_color)
        {
            p_rect.Inflate(-2, -2);
            using (Brush back = new SolidBrush(BackFrame.BackColor))
            using (Pen frame = new Pen(BackFrame.FrameColor, 2))
            {
                p_graphics.FillRectangle(back, p_rect);
                p_graphics.DrawRectangle(frame, p_rect);
            }

            if (Scales.Count == 0)
            {
                return;
            }

            LinearScale scale = Scales[0];
            Rectangle bar = new Rectangle(p_rect.X + p_rect.Width / 2 - 6, p_rect.Y + 16, 12, Math.Max(1, p_rect.Height - 32));
            using (Brush fill = new SolidBrush(scale.FillColor))
            using (Pen border = new Pen(scale.BorderColor))
            using (Brush text = new SolidBrush(p_text_color))
            {
                p_graphics.FillRectangle(fill, bar);
                p_graphics.DrawRectangle(border, bar);
                p_graphics.DrawString(scale.Maximum.ToString(), p_font, text, p_rect.X + 2, p_rect.Y + 2);
                p_graphics.DrawString(scale.Minimum.ToString(), p_font, text, p_rect.X + 2, bar.Bottom + 2);
            }

            double range = Math.Max(1, scale.Maximum - scale.Minimum);
            foreach (LinearPointer pointer in Pointers.Where(p => p.Visible).OrderBy(p => p.Type == LinearPointerType.Marker))
            {
                double value = Math.Min(scale.Maximum, Math.Max(scale.Minimum, pointer.Value));
                int y = bar.Bottom - (int)((value - scale.Minimum) / range * bar.Height);
                Rectangle mark = (pointer.Type == LinearPointerType.Bar) ? new Rectangle(bar.X, y, bar.Width, bar.Bottom - y)
                                                                         : new Rectangle(bar.X - 8, y - 2, bar.Width + 16, 4);
                if (mark.Height == 0)
                {
                    continue;
                }

                using (Brush fill = new LinearGradientBrush(mark, pointer.FillColor, pointer.FillGradientEndColor, LinearGradientMode.Horizontal))
                using (Pen border = new Pen(pointer.BorderColor))
                {
                    p_graphics.FillRectangle(fill, mark);
                    p_graphics.DrawRectangle(border, mark);
                }
            }
        }
    }

    public class GaugeSerializer
    {
        private readonly object m_container;

        internal GaugeSerializer(object p_container)
        {
            m_container = p_container;
            SerializableContent = "";
        }

        public bool TemplateMode { get; set; }

        // Comma-separated "*.Property" names: only these attributes are applied
        public string SerializableContent { get; set; }

        public void Load(Stream p_stream)
        {
            XmlDocument document = new XmlDocument();
            document.Load(p_stream);
            Apply(document.DocumentElement, m_container);
        }

        private void Apply(XmlElement p_element, object p_target)
        {
            foreach (XmlAttribute attribute in p_element.Attributes)
            {
                PropertyInfo property = p_target.GetType().GetProperty(attribute.Name);
                if (property != null && property.CanWrite && Array.IndexOf(SerializableContent.Split(','), "*." + attribute.Name) >= 0)
                {
                    property.SetValue(p_target, TypeDescriptor.GetConverter(property.PropertyType).ConvertFromInvariantString(attribute.Value), null);
                }
            }

            foreach (XmlElement child in p_element.ChildNodes.OfType<XmlElement>())
            {
                PropertyInfo property = p_target.GetType().GetProperty(child.Name);
                object value = (property == null) ? null : property.GetValue(p_target, null);

                if (value is IEnumerable)
                {
                    // A collection: each item element applies to the items of its kind
                    foreach (XmlElement item_element in child.ChildNodes.OfType<XmlElement>())
                    {
                        string template = item_element.GetAttribute("_Template_");
                        foreach (object item in (IEnumerable)value)
                        {
                            if (item.GetType().Name == item_element.Name && (template == "All" || ((NamedElement)item).Name == template))
                            {
                                Apply(item_element, item);
                            }
                        }
                    }
                }
                else if (value != null)
                {
                    Apply(child, value);
                }
            }
        }
    }

    public class GaugeContainer : Control, ISupportInitialize
    {
        private readonly Timer m_refresh_timer = new Timer();
        private int m_painted_version = -1;

        public GaugeContainer()
        {
            StateIndicators = new NamedCollection<StateIndicator>();
            LinearGauges = new NamedCollection<LinearGauge>();
            Values = new NamedCollection<InputValue>();
            NamedImages = new NamedCollection<NamedImage>();
            BackFrame = new BackFrame();
            Serializer = new GaugeSerializer(this);
            RefreshRate = 30;
            DoubleBuffered = true;
            ResizeRedraw = true;

            m_refresh_timer.Tick += delegate
            {
                if (m_painted_version != NamedElement.s_version)
                {
                    Invalidate();
                }
            };
            m_refresh_timer.Start();
        }

        public NamedCollection<StateIndicator> StateIndicators { get; private set; }
        public NamedCollection<LinearGauge> LinearGauges { get; private set; }
        public NamedCollection<InputValue> Values { get; private set; }
        public NamedCollection<NamedImage> NamedImages { get; private set; }
        /// <summary>
        /// The container's own BackFrame is never painted in this stub. Dundas Gauge draws the
        /// container's frame and background from it when its Style is not None.
        /// </summary>
        public BackFrame BackFrame { get; private set; }
        public GaugeSerializer Serializer { get; private set; }
        public bool AutoLayout { get; set; }

        // Repaints per second at the most
        public double RefreshRate
        {
            get { return 1000.0 / m_refresh_timer.Interval; }
            set { m_refresh_timer.Interval = (int)(1000 / value); }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
            Invalidate();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_refresh_timer.Dispose();
            }
            base.Dispose(disposing);
        }

        // p_location and p_size in percent of the control
        internal RectangleF Percent_Rectangle(GaugeLocation p_location, GaugeSize p_size)
        {
            return new RectangleF(p_location.X * Width / 100, p_location.Y * Height / 100,
                                  p_size.Width * Width / 100, p_size.Height * Height / 100);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            m_painted_version = NamedElement.s_version;
            base.OnPaint(e);

            foreach (LinearGauge gauge in LinearGauges)
            {
                gauge.Paint(e.Graphics, Rectangle.Round(Percent_Rectangle(gauge.Location, gauge.Size)), Font, ForeColor);
            }

            foreach (StateIndicator indicator in StateIndicators.OrderBy(i => i.ZOrder))
            {
                RectangleF rect = Percent_Rectangle(indicator.Location, indicator.Size);
                GraphicsState saved = e.Graphics.Save();
                e.Graphics.TranslateTransform(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);
                e.Graphics.RotateTransform(indicator.Angle);
                rect.Offset(-rect.X - rect.Width / 2, -rect.Y - rect.Height / 2);

                NamedImage image = String.IsNullOrEmpty(indicator.Image) ? null : NamedImages[indicator.Image];
                if (image != null && image.Image != null)
                {
                    ImageAttributes attributes = new ImageAttributes();
                    attributes.SetColorKey(indicator.ImageTransColor, indicator.ImageTransColor);
                    e.Graphics.DrawImage(image.Image, Rectangle.Round(rect), 0, 0, image.Image.Width, image.Image.Height, GraphicsUnit.Pixel, attributes);
                }
                else if (indicator.Style == StateIndicatorStyle.Text)
                {
                    using (Brush brush = new SolidBrush(indicator.FillColor))
                    {
                        e.Graphics.DrawString(indicator.Text, indicator.Font ?? Font, brush, rect);
                    }
                }
                else
                {
                    foreach (State state in indicator.States)
                    {
                        if (indicator.Value >= state.StartValue && indicator.Value <= state.EndValue)
                        {
                            using (Brush brush = new SolidBrush(state.FillColor))
                            {
                                e.Graphics.FillRectangle(brush, rect);
                            }
                            break;
                        }
                    }
                }
                e.Graphics.Restore(saved);
            }
        }
    }
}

// A namespace the tool only names in using directives: a namespace reaches another
// assembly only with a type in it
namespace Dundas.Charting.WinControl
{
    internal class Namespace_Marker
    {
    }
}
