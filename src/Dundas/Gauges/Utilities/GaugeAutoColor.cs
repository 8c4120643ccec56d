/*
 * Recolours a gauge container by loading a prebuilt XML colour template through the container's
 * own serializer. AutoColor picks one of fifteen private template strings from the theme and
 * gauge-type arguments and passes it to LoadTemplate. LoadTemplate writes the text into a memory
 * stream and calls Serializer.Load on it. Around that load, AutoColor turns on the serializer's
 * template mode and narrows its serializable content to colour properties, then restores both
 * caller settings. The serializer is state shared by both methods, so LoadTemplate has to run
 * between the setup and the restore steps.
 */
using Dundas.Gauges.WinControl;
using System.IO;

namespace Dundas.Gauges.Utilities
{
    /// <summary>
    /// Applies a particular theme to a gauge.
    /// </summary>
    public static class GaugeAutoColor
    {
        /// <summary>
        /// Each template is one GaugeCore XML document whose nested elements follow the gauge
        /// object tree: gauge, scales, label style, major and minor tick marks, ranges, pointers
        /// and back frame, each carrying _Template_="All". Colours are written as named colours or
        /// as comma-separated numeric components. This Circular variant holds only a CircularGauges
        /// section, so it carries no values for linear gauges. It is the string the PaleBlue theme
        /// loads for GaugeType.Circular.
        /// </summary>
        private const string lightBlueTemplateCircular = "<GaugeCore><CircularGauges><CircularGauge _Template_=\"All\"><Scales><CircularScale BorderColor=\"Transparent\" FillColor=\"Transparent\" FillGradientEndColor=\"Transparent\" _Template_=\"All\"><MajorTickMark BorderColor=\"Transparent\" FillColor=\"128, 26, 59, 105\" _Template_=\"All\" /><MinorTickMark BorderColor=\"Transparent\" FillColor=\"64, 26, 59, 105\" _Template_=\"All\" /></CircularScale></Scales><Ranges><CircularRange BorderColor=\"Transparent\" FillColor=\"Transparent\" _Template_=\"All\" /></Ranges><Pointers><CircularPointer CapFillColor=\"241, 244, 249\" CapFillGradientEndColor=\"177, 203, 234\" BorderColor=\"64, 0, 0, 0\" _Template_=\"All\" /></Pointers><BackFrame FrameColor=\"241, 244, 249\" FrameGradientEndColor=\"26, 59, 105\" BackColor=\"234, 239, 245\" BackGradientEndColor=\"151, 171, 200\" _Template_=\"All\" /></CircularGauge></CircularGauges></GaugeCore>";
        /// <summary>
        /// The Linear variant of the same set holds only a LinearGauges section, with LinearScale,
        /// LinearRange and LinearPointer elements in place of the circular ones. It also sets
        /// attributes the circular one lacks, such as MinorTickMark BorderWidth and the pointer's
        /// thermometer colours. It is loaded for PaleBlue with GaugeType.Linear.
        /// </summary>
        private const string lightBlueTemplateLinear = "<GaugeCore><LinearGauges><LinearGauge _Template_=\"All\"><Scales><LinearScale BorderColor=\"32, 26, 59, 105\" FillColor=\"220, 255, 255, 255\" FillGradientEndColor=\"Transparent\" _Template_=\"All\"><MajorTickMark FillColor=\"180, 26, 59, 105\" _Template_=\"All\" /><MinorTickMark BorderWidth=\"0\" FillColor=\"64, 26, 59, 105\" _Template_=\"All\" /></LinearScale></Scales><Ranges><LinearRange FillColor=\"Transparent\" _Template_=\"All\" /></Ranges><Pointers><LinearPointer ThermometerBackGradientEndColor=\"\" BorderColor=\"Transparent\" FillColor=\"220, 255, 255, 255\" FillGradientEndColor=\"220, 255, 0, 0\" _Template_=\"All\" /></Pointers><BackFrame FrameColor=\"241, 244, 249\" FrameGradientEndColor=\"26, 59, 105\" BackColor=\"234, 239, 245\" BackGradientEndColor=\"151, 171, 200\" _Template_=\"All\" /></LinearGauge></LinearGauges></GaugeCore>";
        /// <summary>
        /// Each All variant holds the CircularGauges section of the matching Circular string
        /// followed by the LinearGauges section of the matching Linear string, inside a single
        /// GaugeCore root. Nothing derives it from the other two at run time, so changing a colour
        /// in a theme means editing the same section in two strings. Otherwise the All load and the
        /// single-type loads give different results.
        /// </summary>
        private const string lightBlueTemplateAll = "<GaugeCore><CircularGauges><CircularGauge _Template_=\"All\"><Scales><CircularScale BorderColor=\"Transparent\" FillColor=\"Transparent\" FillGradientEndColor=\"Transparent\" _Template_=\"All\"><MajorTickMark BorderColor=\"Transparent\" FillColor=\"128, 26, 59, 105\" _Template_=\"All\" /><MinorTickMark BorderColor=\"Transparent\" FillColor=\"64, 26, 59, 105\" _Template_=\"All\" /></CircularScale></Scales><Ranges><CircularRange BorderColor=\"Transparent\" FillColor=\"Transparent\" _Template_=\"All\" /></Ranges><Pointers><CircularPointer CapFillColor=\"241, 244, 249\" CapFillGradientEndColor=\"177, 203, 234\" BorderColor=\"64, 0, 0, 0\" _Template_=\"All\" /></Pointers><BackFrame FrameColor=\"241, 244, 249\" FrameGradientEndColor=\"26, 59, 105\" BackColor=\"234, 239, 245\" BackGradientEndColor=\"151, 171, 200\" _Template_=\"All\" /></CircularGauge></CircularGauges><LinearGauges><LinearGauge _Template_=\"All\"><Scales><LinearScale BorderColor=\"32, 26, 59, 105\" FillColor=\"220, 255, 255, 255\" FillGradientEndColor=\"Transparent\" _Template_=\"All\"><MajorTickMark FillColor=\"180, 26, 59, 105\" _Template_=\"All\" /><MinorTickMark BorderWidth=\"0\" FillColor=\"64, 26, 59, 105\" _Template_=\"All\" /></LinearScale></Scales><Ranges><LinearRange FillColor=\"Transparent\" _Template_=\"All\" /></Ranges><Pointers><LinearPointer ThermometerBackGradientEndColor=\"\" BorderColor=\"Transparent\" FillColor=\"220, 255, 255, 255\" FillGradientEndColor=\"220, 255, 0, 0\" _Template_=\"All\" /></Pointers><BackFrame FrameColor=\"241, 244, 249\" FrameGradientEndColor=\"26, 59, 105\" BackColor=\"234, 239, 245\" BackGradientEndColor=\"151, 171, 200\" _Template_=\"All\" /></LinearGauge></LinearGauges></GaugeCore>";

        /// <summary>
        /// This set is reached through the GaugeColorTheme.Midnight case. Unlike the PaleBlue set,
        /// its scales include a LabelStyle element with a TextColor. That is why TextColor is one
        /// of the patterns AutoColor puts in the serializable content list.
        /// </summary>
        private const string blackBlueTemplateCircular = "<GaugeCore><CircularGauges><CircularGauge _Template_=\"All\"><Scales><CircularScale BorderColor=\"Transparent\" FillColor=\"Transparent\" FillGradientEndColor=\"Transparent\" _Template_=\"All\"><LabelStyle TextColor=\"208, 229, 255\" _Template_=\"All\" /><MajorTickMark BorderColor=\"252, 180, 65\" FillColor=\"255, 128, 0\" _Template_=\"All\" /><MinorTickMark BorderColor=\"Transparent\" FillColor=\"65, 140, 240\" _Template_=\"All\" /></CircularScale></Scales><Ranges><CircularRange BorderColor=\"Transparent\" FillColor=\"Transparent\" _Template_=\"All\" /></Ranges><Pointers><CircularPointer CapFillColor=\"Gray\" BorderColor=\"64, 0, 0, 0\" FillGradientEndColor=\"65, 140, 240\" _Template_=\"All\" /></Pointers><BackFrame FrameColor=\"DimGray\" FrameGradientEndColor=\"Black\" BackColor=\"Black\" BackGradientEndColor=\"DimGray\" _Template_=\"All\" /></CircularGauge></CircularGauges></GaugeCore>";
        /// <summary>
        /// The Midnight linear template also sets BackGradientType on the back frame.
        /// BackGradientType is not a colour property and is not named in the content list AutoColor
        /// sets before loading.
        /// </summary>
        private const string blackBlueTemplateLinear = "<GaugeCore><LinearGauges><LinearGauge _Template_=\"All\"><Scales><LinearScale BorderColor=\"64, 255, 255, 255\" FillColor=\"128, 255, 255, 255\" FillGradientEndColor=\"Transparent\" _Template_=\"All\"><LabelStyle TextColor=\"208, 229, 255\" _Template_=\"All\" /><MajorTickMark BorderColor=\"180, 255, 255, 255\" FillColor=\"255, 128, 0\" _Template_=\"All\" /><MinorTickMark BorderColor=\"128, 255, 255, 255\" FillColor=\"65, 140, 240\" _Template_=\"All\" /></LinearScale></Scales><Ranges><LinearRange FillColor=\"Transparent\" _Template_=\"All\" /></Ranges><Pointers><LinearPointer ThermometerBackColor=\"\" ThermometerBackGradientEndColor=\"\" BorderColor=\"180, 0, 0, 0\" FillColor=\"220, 255, 255, 255\" FillGradientEndColor=\"180, 65, 140, 240\" _Template_=\"All\" /></Pointers><BackFrame FrameColor=\"DimGray\" FrameGradientEndColor=\"Silver\" BackColor=\"Black\" BackGradientType=\"TopBottom\" BackGradientEndColor=\"DimGray\" _Template_=\"All\" /></LinearGauge></LinearGauges></GaugeCore>";
        /// <summary>
        /// The Midnight All template combines the two sections above. The All templates of the
        /// other themes follow the same layout.
        /// </summary>
        private const string blackBlueTemplateAll = "<GaugeCore><CircularGauges><CircularGauge _Template_=\"All\"><Scales><CircularScale BorderColor=\"Transparent\" FillColor=\"Transparent\" FillGradientEndColor=\"Transparent\" _Template_=\"All\"><LabelStyle TextColor=\"208, 229, 255\" _Template_=\"All\" /><MajorTickMark BorderColor=\"252, 180, 65\" FillColor=\"255, 128, 0\" _Template_=\"All\" /><MinorTickMark BorderColor=\"Transparent\" FillColor=\"65, 140, 240\" _Template_=\"All\" /></CircularScale></Scales><Ranges><CircularRange BorderColor=\"Transparent\" FillColor=\"Transparent\" _Template_=\"All\" /></Ranges><Pointers><CircularPointer CapFillColor=\"Gray\" BorderColor=\"64, 0, 0, 0\" FillGradientEndColor=\"65, 140, 240\" _Template_=\"All\" /></Pointers><BackFrame FrameColor=\"DimGray\" FrameGradientEndColor=\"Black\" BackColor=\"Black\" BackGradientEndColor=\"DimGray\" _Template_=\"All\" /></CircularGauge></CircularGauges><LinearGauges><LinearGauge _Template_=\"All\"><Scales><LinearScale BorderColor=\"64, 255, 255, 255\" FillColor=\"128, 255, 255, 255\" FillGradientEndColor=\"Transparent\" _Template_=\"All\"><LabelStyle TextColor=\"208, 229, 255\" _Template_=\"All\" /><MajorTickMark BorderColor=\"180, 255, 255, 255\" FillColor=\"255, 128, 0\" _Template_=\"All\" /><MinorTickMark BorderColor=\"128, 255, 255, 255\" FillColor=\"65, 140, 240\" _Template_=\"All\" /></LinearScale></Scales><Ranges><LinearRange FillColor=\"Transparent\" _Template_=\"All\" /></Ranges><Pointers><LinearPointer ThermometerBackColor=\"\" ThermometerBackGradientEndColor=\"\" BorderColor=\"180, 0, 0, 0\" FillColor=\"220, 255, 255, 255\" FillGradientEndColor=\"180, 65, 140, 240\" _Template_=\"All\" /></Pointers><BackFrame FrameColor=\"DimGray\" FrameGradientEndColor=\"Silver\" BackColor=\"Black\" BackGradientType=\"TopBottom\" BackGradientEndColor=\"DimGray\" _Template_=\"All\" /></LinearGauge></LinearGauges></GaugeCore>";

        /// <summary>
        /// This set is reached through the GaugeColorTheme.SimpleBlack case. Its scales use white
        /// label text and partly transparent white fills.
        /// </summary>
        private const string blackGreyTemplateCircular = "<GaugeCore><CircularGauges><CircularGauge _Template_=\"All\"><Scales><CircularScale BorderColor=\"Transparent\" FillColor=\"80, 255, 255, 255\" FillGradientEndColor=\"220, 255, 255, 255\" _Template_=\"All\"><LabelStyle TextColor=\"White\" _Template_=\"All\" /><MajorTickMark BorderColor=\"128, 255, 255, 255\" FillColor=\"65, 140, 240\" _Template_=\"All\" /><MinorTickMark BorderColor=\"Transparent\" FillColor=\"128, 255, 255, 255\" _Template_=\"All\" /></CircularScale></Scales><Ranges><CircularRange BorderColor=\"Transparent\" FillColor=\"Transparent\" _Template_=\"All\" /></Ranges><Pointers><CircularPointer CapFillColor=\"Gray\" BorderColor=\"64, 0, 0, 0\" _Template_=\"All\" /></Pointers><BackFrame FrameColor=\"DimGray\" FrameGradientEndColor=\"Black\" BackColor=\"DimGray\" BackGradientEndColor=\"DarkGray\" _Template_=\"All\" /></CircularGauge></CircularGauges></GaugeCore>";
        /// <summary>
        /// The SimpleBlack linear variant reverses the circular one's frame gradient order,
        /// starting from Black and ending at DimGray.
        /// </summary>
        private const string blackGreyTemplateLinear = "<GaugeCore><LinearGauges><LinearGauge _Template_=\"All\"><Scales><LinearScale BorderColor=\"64, 255, 255, 255\" FillColor=\"128, 255, 255, 255\" FillGradientEndColor=\"220, 255, 255, 255\" _Template_=\"All\"><LabelStyle TextColor=\"White\" _Template_=\"All\" /><MajorTickMark BorderColor=\"180, 255, 255, 255\" FillColor=\"65, 140, 240\" _Template_=\"All\" /><MinorTickMark BorderColor=\"128, 255, 255, 255\" FillColor=\"65, 140, 240\" _Template_=\"All\" /></LinearScale></Scales><Ranges><LinearRange FillColor=\"Transparent\" _Template_=\"All\" /></Ranges><Pointers><LinearPointer ThermometerBackColor=\"\" ThermometerBackGradientEndColor=\"\" BorderColor=\"32, 0, 0, 0\" FillColor=\"220, 255, 255, 255\" FillGradientEndColor=\"180, 255, 0, 0\" _Template_=\"All\" /></Pointers><BackFrame FrameColor=\"Black\" FrameGradientEndColor=\"DimGray\" BackColor=\"DimGray\" BackGradientEndColor=\"DarkGray\" _Template_=\"All\" /></LinearGauge></LinearGauges></GaugeCore>";
        private const string blackGreyTemplateAll = "<GaugeCore><CircularGauges><CircularGauge _Template_=\"All\"><Scales><CircularScale BorderColor=\"Transparent\" FillColor=\"80, 255, 255, 255\" FillGradientEndColor=\"220, 255, 255, 255\" _Template_=\"All\"><LabelStyle TextColor=\"White\" _Template_=\"All\" /><MajorTickMark BorderColor=\"128, 255, 255, 255\" FillColor=\"65, 140, 240\" _Template_=\"All\" /><MinorTickMark BorderColor=\"Transparent\" FillColor=\"128, 255, 255, 255\" _Template_=\"All\" /></CircularScale></Scales><Ranges><CircularRange BorderColor=\"Transparent\" FillColor=\"Transparent\" _Template_=\"All\" /></Ranges><Pointers><CircularPointer CapFillColor=\"Gray\" BorderColor=\"64, 0, 0, 0\" _Template_=\"All\" /></Pointers><BackFrame FrameColor=\"DimGray\" FrameGradientEndColor=\"Black\" BackColor=\"DimGray\" BackGradientEndColor=\"DarkGray\" _Template_=\"All\" /></CircularGauge></CircularGauges><LinearGauges><LinearGauge _Template_=\"All\"><Scales><LinearScale BorderColor=\"64, 255, 255, 255\" FillColor=\"128, 255, 255, 255\" FillGradientEndColor=\"220, 255, 255, 255\" _Template_=\"All\"><LabelStyle TextColor=\"White\" _Template_=\"All\" /><MajorTickMark BorderColor=\"180, 255, 255, 255\" FillColor=\"65, 140, 240\" _Template_=\"All\" /><MinorTickMark BorderColor=\"128, 255, 255, 255\" FillColor=\"65, 140, 240\" _Template_=\"All\" /></LinearScale></Scales><Ranges><LinearRange FillColor=\"Transparent\" _Template_=\"All\" /></Ranges><Pointers><LinearPointer ThermometerBackColor=\"\" ThermometerBackGradientEndColor=\"\" BorderColor=\"32, 0, 0, 0\" FillColor=\"220, 255, 255, 255\" FillGradientEndColor=\"180, 255, 0, 0\" _Template_=\"All\" /></Pointers><BackFrame FrameColor=\"Black\" FrameGradientEndColor=\"DimGray\" BackColor=\"DimGray\" BackGradientEndColor=\"DarkGray\" _Template_=\"All\" /></LinearGauge></LinearGauges></GaugeCore>";

        /// <summary>
        /// This set is reached through the GaugeColorTheme.PaleGrey case. It is the only set whose
        /// ranges end their fill gradient in Yellow.
        /// </summary>
        private const string blueGreyTemplateCircular = "<GaugeCore><CircularGauges><CircularGauge _Template_=\"All\"><Scales><CircularScale BorderColor=\"128, 255, 255, 255\" FillColor=\"16, 0, 0, 0\" FillGradientEndColor=\"220, 255, 255, 255\" _Template_=\"All\"><LabelStyle TextColor=\"26, 59, 105\" _Template_=\"All\" /><MajorTickMark BorderColor=\"32, 0, 0, 0\" BorderWidth=\"0\" FillColor=\"128, 65, 140, 240\" _Template_=\"All\" /><MinorTickMark BorderColor=\"Transparent\" FillColor=\"16, 0, 0, 0\" _Template_=\"All\" /></CircularScale></Scales><Ranges><CircularRange BorderColor=\"Transparent\" FillColor=\"Transparent\" FillGradientEndColor=\"Yellow\" _Template_=\"All\" /></Ranges><Pointers><CircularPointer CapFillColor=\"188, 205, 215\" CapFillGradientEndColor=\"DarkGray\" BorderColor=\"64, 0, 0, 0\" FillGradientEndColor=\"65, 140, 240\" _Template_=\"All\" /></Pointers><BackFrame FrameColor=\"188, 205, 215\" FrameGradientEndColor=\"Black\" BackColor=\"205, 220, 228\" BackGradientEndColor=\"DarkGray\" _Template_=\"All\" /></CircularGauge></CircularGauges></GaugeCore>";
        private const string blueGreyTemplateLinear = "<GaugeCore><LinearGauges><LinearGauge _Template_=\"All\"><Scales><LinearScale BorderColor=\"64, 255, 255, 255\" FillColor=\"16, 0, 0, 0\" FillGradientEndColor=\"220, 255, 255, 255\" _Template_=\"All\"><LabelStyle TextColor=\"26, 59, 105\" _Template_=\"All\" /><MajorTickMark BorderColor=\"180, 255, 255, 255\" FillColor=\"128, 65, 140, 240\" _Template_=\"All\" /><MinorTickMark BorderColor=\"128, 255, 255, 255\" FillColor=\"16, 0, 0, 0\" _Template_=\"All\" /></LinearScale></Scales><Ranges><LinearRange FillColor=\"Transparent\" FillGradientEndColor=\"Yellow\" _Template_=\"All\" /></Ranges><Pointers><LinearPointer ThermometerBackColor=\"\" ThermometerBackGradientEndColor=\"\" BorderColor=\"32, 0, 0, 0\" FillColor=\"220, 255, 255, 255\" FillGradientEndColor=\"180, 65, 140, 240\" _Template_=\"All\" /></Pointers><BackFrame FrameColor=\"188, 205, 215\" FrameGradientEndColor=\"Black\" BackColor=\"205, 220, 228\" BackGradientEndColor=\"DarkGray\" _Template_=\"All\" /></LinearGauge></LinearGauges></GaugeCore>";
        private const string blueGreyTemplateAll = "<GaugeCore><CircularGauges><CircularGauge _Template_=\"All\"><Scales><CircularScale BorderColor=\"128, 255, 255, 255\" FillColor=\"16, 0, 0, 0\" FillGradientEndColor=\"220, 255, 255, 255\" _Template_=\"All\"><LabelStyle TextColor=\"26, 59, 105\" _Template_=\"All\" /><MajorTickMark BorderColor=\"32, 0, 0, 0\" BorderWidth=\"0\" FillColor=\"128, 65, 140, 240\" _Template_=\"All\" /><MinorTickMark BorderColor=\"Transparent\" FillColor=\"16, 0, 0, 0\" _Template_=\"All\" /></CircularScale></Scales><Ranges><CircularRange BorderColor=\"Transparent\" FillColor=\"Transparent\" FillGradientEndColor=\"Yellow\" _Template_=\"All\" /></Ranges><Pointers><CircularPointer CapFillColor=\"188, 205, 215\" CapFillGradientEndColor=\"DarkGray\" BorderColor=\"64, 0, 0, 0\" FillGradientEndColor=\"65, 140, 240\" _Template_=\"All\" /></Pointers><BackFrame FrameColor=\"188, 205, 215\" FrameGradientEndColor=\"Black\" BackColor=\"205, 220, 228\" BackGradientEndColor=\"DarkGray\" _Template_=\"All\" /></CircularGauge></CircularGauges><LinearGauges><LinearGauge _Template_=\"All\"><Scales><LinearScale BorderColor=\"64, 255, 255, 255\" FillColor=\"16, 0, 0, 0\" FillGradientEndColor=\"220, 255, 255, 255\" _Template_=\"All\"><LabelStyle TextColor=\"26, 59, 105\" _Template_=\"All\" /><MajorTickMark BorderColor=\"180, 255, 255, 255\" FillColor=\"128, 65, 140, 240\" _Template_=\"All\" /><MinorTickMark BorderColor=\"128, 255, 255, 255\" FillColor=\"16, 0, 0, 0\" _Template_=\"All\" /></LinearScale></Scales><Ranges><LinearRange FillColor=\"Transparent\" FillGradientEndColor=\"Yellow\" _Template_=\"All\" /></Ranges><Pointers><LinearPointer ThermometerBackColor=\"\" ThermometerBackGradientEndColor=\"\" BorderColor=\"32, 0, 0, 0\" FillColor=\"220, 255, 255, 255\" FillGradientEndColor=\"180, 65, 140, 240\" _Template_=\"All\" /></Pointers><BackFrame FrameColor=\"188, 205, 215\" FrameGradientEndColor=\"Black\" BackColor=\"205, 220, 228\" BackGradientEndColor=\"DarkGray\" _Template_=\"All\" /></LinearGauge></LinearGauges></GaugeCore>";

        /// <summary>
        /// This set is reached through the GaugeColorTheme.ElectricBlue case. It shares most scale
        /// colours with the PaleGrey set but uses a Lime range gradient end and blue numeric frame
        /// colours.
        /// </summary>
        private const string lightGreyTemplateCircular = "<GaugeCore><CircularGauges><CircularGauge _Template_=\"All\"><Scales><CircularScale BorderColor=\"128, 255, 255, 255\" FillColor=\"16, 0, 0, 0\" FillGradientEndColor=\"220, 255, 255, 255\" _Template_=\"All\"><LabelStyle TextColor=\"26, 59, 105\" _Template_=\"All\" /><MajorTickMark BorderColor=\"32, 0, 0, 0\" BorderWidth=\"0\" FillColor=\"128, 65, 140, 240\" _Template_=\"All\" /><MinorTickMark BorderColor=\"Transparent\" FillColor=\"32, 0, 0, 0\" _Template_=\"All\" /></CircularScale></Scales><Ranges><CircularRange BorderColor=\"Transparent\" FillColor=\"Transparent\" FillGradientEndColor=\"Lime\" _Template_=\"All\" /></Ranges><Pointers><CircularPointer CapFillColor=\"WhiteSmoke\" CapFillGradientEndColor=\"Gainsboro\" BorderColor=\"64, 0, 0, 0\" _Template_=\"All\" /></Pointers><BackFrame FrameColor=\"131, 184, 255\" FrameGradientEndColor=\"0, 81, 190\" BackColor=\"WhiteSmoke\" BackGradientEndColor=\"Gainsboro\" _Template_=\"All\" /></CircularGauge></CircularGauges></GaugeCore>";
        /// <summary>
        /// In the ElectricBlue linear variant, the pointer sets no FillGradientEndColor, while the
        /// linear pointers of the other four sets do.
        /// </summary>
        private const string lightGreyTemplateLinear = "<GaugeCore><LinearGauges><LinearGauge _Template_=\"All\"><Scales><LinearScale BorderColor=\"64, 255, 255, 255\" FillColor=\"16, 0, 0, 0\" FillGradientEndColor=\"220, 255, 255, 255\" _Template_=\"All\"><LabelStyle TextColor=\"26, 59, 105\" _Template_=\"All\" /><MajorTickMark BorderColor=\"180, 255, 255, 255\" FillColor=\"128, 65, 140, 240\" _Template_=\"All\" /><MinorTickMark BorderColor=\"128, 255, 255, 255\" FillColor=\"8, 0, 0, 0\" _Template_=\"All\" /></LinearScale></Scales><Ranges><LinearRange FillColor=\"Transparent\" FillGradientEndColor=\"Lime\" _Template_=\"All\" /></Ranges><Pointers><LinearPointer ThermometerBackColor=\"\" ThermometerBackGradientEndColor=\"\" BorderColor=\"32, 0, 0, 0\" FillColor=\"220, 255, 255, 255\" _Template_=\"All\" /></Pointers><BackFrame FrameColor=\"131, 184, 255\" FrameGradientEndColor=\"0, 81, 190\" BackColor=\"WhiteSmoke\" BackGradientEndColor=\"Gainsboro\" _Template_=\"All\" /></LinearGauge></LinearGauges></GaugeCore>";
        private const string lightGreyTemplateAll = "<GaugeCore><CircularGauges><CircularGauge _Template_=\"All\"><Scales><CircularScale BorderColor=\"128, 255, 255, 255\" FillColor=\"16, 0, 0, 0\" FillGradientEndColor=\"220, 255, 255, 255\" _Template_=\"All\"><LabelStyle TextColor=\"26, 59, 105\" _Template_=\"All\" /><MajorTickMark BorderColor=\"32, 0, 0, 0\" BorderWidth=\"0\" FillColor=\"128, 65, 140, 240\" _Template_=\"All\" /><MinorTickMark BorderColor=\"Transparent\" FillColor=\"32, 0, 0, 0\" _Template_=\"All\" /></CircularScale></Scales><Ranges><CircularRange BorderColor=\"Transparent\" FillColor=\"Transparent\" FillGradientEndColor=\"Lime\" _Template_=\"All\" /></Ranges><Pointers><CircularPointer CapFillColor=\"WhiteSmoke\" CapFillGradientEndColor=\"Gainsboro\" BorderColor=\"64, 0, 0, 0\" _Template_=\"All\" /></Pointers><BackFrame FrameColor=\"131, 184, 255\" FrameGradientEndColor=\"0, 81, 190\" BackColor=\"WhiteSmoke\" BackGradientEndColor=\"Gainsboro\" _Template_=\"All\" /></CircularGauge></CircularGauges><LinearGauges><LinearGauge _Template_=\"All\"><Scales><LinearScale BorderColor=\"64, 255, 255, 255\" FillColor=\"16, 0, 0, 0\" FillGradientEndColor=\"220, 255, 255, 255\" _Template_=\"All\"><LabelStyle TextColor=\"26, 59, 105\" _Template_=\"All\" /><MajorTickMark BorderColor=\"180, 255, 255, 255\" FillColor=\"128, 65, 140, 240\" _Template_=\"All\" /><MinorTickMark BorderColor=\"128, 255, 255, 255\" FillColor=\"8, 0, 0, 0\" _Template_=\"All\" /></LinearScale></Scales><Ranges><LinearRange FillColor=\"Transparent\" FillGradientEndColor=\"Lime\" _Template_=\"All\" /></Ranges><Pointers><LinearPointer ThermometerBackColor=\"\" ThermometerBackGradientEndColor=\"\" BorderColor=\"32, 0, 0, 0\" FillColor=\"220, 255, 255, 255\" _Template_=\"All\" /></Pointers><BackFrame FrameColor=\"131, 184, 255\" FrameGradientEndColor=\"0, 81, 190\" BackColor=\"WhiteSmoke\" BackGradientEndColor=\"Gainsboro\" _Template_=\"All\" /></LinearGauge></LinearGauges></GaugeCore>";

        /// <summary>
        /// Applies a particular theme to a gauge.
        /// </summary>
        /// <param name="gauge">The gauge to which to apply the theme.</param>
        /// <param name="gaugeType">The gauge type to which to apply.</param>
        /// <param name="theme">The theme to apply.</param>
        public static void AutoColor(GaugeContainer gauge, GaugeType gaugeType, GaugeColorTheme theme)
        {
            // The caller's TemplateMode is kept here so the last statement of the method can put
            // it back. Without that, every call would leave the serializer in template mode for
            // later saves and loads.
            bool templateMode = gauge.Serializer.TemplateMode;
            // Template mode is on only for the duration of the template load below and is switched
            // back at the end of the method.
            gauge.Serializer.TemplateMode = true;
            // The current content list is kept so it can be restored after the load. It is
            // restored before TemplateMode, which is the reverse of the order in which the two
            // settings are changed here.
            string temp = gauge.Serializer.SerializableContent;
            // The content list is narrowed to ten wildcard patterns, each naming a colour
            // property, for the load that follows. Template attributes whose names are not in the
            // list, such as BorderWidth and BackGradientType, are not covered by these patterns.
            gauge.Serializer.SerializableContent = "*.BorderColor,*.FillColor,*.FillGradientEndColor,*.CapFillColor,*.CapFillGradientEndColor,*.FrameColor,*.FrameGradientEndColor,*.BackColor,*.BackGradientEndColor,*.TextColor";

            // Selection is a two-level switch: theme first, then gauge type. For example, theme
            // Midnight with GaugeType.Linear matches the Midnight case, then the Linear case, and
            // loads blackBlueTemplateLinear. There is no default case, so a theme value matched by
            // no case loads nothing and falls through to the restore steps.
            switch (theme)
            {
                // The case labels, not the constant prefixes, decide the mapping. PaleBlue loads
                // the lightBlue set, Midnight blackBlue, SimpleBlack blackGrey, PaleGrey blueGrey
                // and ElectricBlue lightGrey.
                case GaugeColorTheme.PaleBlue:
                    // Each inner switch also has no default case. A gauge type matched by none of
                    // Circular, Linear or All loads no template, but the serializer settings are
                    // still restored.
                    switch (gaugeType)
                    {
                        // A Circular template contains only circular gauge elements.
                        case GaugeType.Circular:
                            LoadTemplate(lightBlueTemplateCircular, gauge);
                            break;
                        // A Linear template contains only linear gauge elements.
                        case GaugeType.Linear:
                            LoadTemplate(lightBlueTemplateLinear, gauge);
                            break;
                        // All is handled by a single load of the combined template rather than by
                        // two loads in a row. This way the serializer is read once with both
                        // sections present.
                        case GaugeType.All:
                            LoadTemplate(lightBlueTemplateAll, gauge);
                            break;
                    }                   
                    break;
                // Midnight maps to the blackBlue constants.
                case GaugeColorTheme.Midnight:
                    switch (gaugeType)
                    {
                        case GaugeType.Circular:
                            LoadTemplate(blackBlueTemplateCircular, gauge);
                            break;
                        case GaugeType.Linear:
                            LoadTemplate(blackBlueTemplateLinear, gauge);
                            break;
                        case GaugeType.All:
                            LoadTemplate(blackBlueTemplateAll, gauge);
                            break;
                    }                   
                    break;
                // SimpleBlack maps to the blackGrey constants.
                case GaugeColorTheme.SimpleBlack:
                    switch (gaugeType)
                    {
                        case GaugeType.Circular:
                            LoadTemplate(blackGreyTemplateCircular, gauge);
                            break;
                        case GaugeType.Linear:
                            LoadTemplate(blackGreyTemplateLinear, gauge);
                            break;
                        case GaugeType.All:
                            LoadTemplate(blackGreyTemplateAll, gauge);
                            break;
                    }
                    break;
                // PaleGrey maps to the blueGrey constants.
                case GaugeColorTheme.PaleGrey:
                    switch (gaugeType)
                    {
                        case GaugeType.Circular:
                            LoadTemplate(blueGreyTemplateCircular, gauge);
                            break;
                        case GaugeType.Linear:
                            LoadTemplate(blueGreyTemplateLinear, gauge);
                            break;
                        case GaugeType.All:
                            LoadTemplate(blueGreyTemplateAll, gauge);
                            break;
                    }                    
                    break;
                // ElectricBlue maps to the lightGrey constants.
                case GaugeColorTheme.ElectricBlue:
                    switch (gaugeType)
                    {
                        case GaugeType.Circular:
                            LoadTemplate(lightGreyTemplateCircular, gauge);
                            break;
                        case GaugeType.Linear:
                            LoadTemplate(lightGreyTemplateLinear, gauge);
                            break;
                        case GaugeType.All:
                            LoadTemplate(lightGreyTemplateAll, gauge);
                            break;
                    }
                    break;
            }

            // The caller's content list is restored first. There is no try/finally around the
            // load. If LoadTemplate throws, this line and the next are not reached, and the
            // serializer keeps the colour-only list and template mode on.
            gauge.Serializer.SerializableContent = temp;
            // TemplateMode returns to the value read at the start, whether that was true or false.
            gauge.Serializer.TemplateMode = templateMode;
        }

        /// <summary>
        /// LoadTemplate turns a template string into a readable stream, because Serializer.Load is
        /// given a Stream here. It changes no serializer settings itself, so called on its own it
        /// loads under whatever mode and content list the serializer already has. The gauge
        /// argument must be non-null for the Serializer access.
        /// </summary>
        private static void LoadTemplate(string template, GaugeContainer gauge)
        {
            // The memory stream starts empty and grows as the writer pushes bytes into it.
            MemoryStream mem = new MemoryStream();
            // A StreamWriter built on a stream alone encodes text as UTF-8 without a byte order
            // mark. Because the templates contain only ASCII characters, each character becomes
            // one byte.
            StreamWriter write = new StreamWriter(mem);
            write.Write(template);
            // The writer buffers characters. Flush moves them into the memory stream so Load sees
            // the whole template rather than an empty or partial stream.
            write.Flush();
            // Writing leaves the stream position at its end. Rewinding to zero lets Load read from
            // the first byte; without it, Load would start at end of stream and find no data.
            mem.Position = 0;
            // Load receives the rewound stream while AutoColor's template mode and colour-only
            // content list are still in effect on the same serializer.
            gauge.Serializer.Load(mem);
        }
        
    }
}
