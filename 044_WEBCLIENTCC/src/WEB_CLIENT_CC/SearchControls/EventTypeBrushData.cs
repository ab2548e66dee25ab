/*
 * Supplies the brushes that colour timeline events by record type, through one shared instance
 * reached with Instance(). EventTypeBrush builds a vertical five-stop gradient for each type by
 * passing colours to LinearBrush. A daylight-saving end-time flag overrides the type with a
 * translucent red gradient. TypeBrush returns a flat brush in the same base colour for each type,
 * for places that need a plain fill. Each call creates a new brush object, so callers never share
 * a cached brush.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

/// <summary>
/// Timeline Event Brush 색깔 
/// </summary>
namespace WEB_CLIENT_CC.SearchControls
{
    public class EventTypeBrushData
    {
        /// <summary>
        /// Returns the single instance held by Nested; the runtime initializes it once, before its
        /// first read, so every caller gets the same object.
        /// </summary>
        public static EventTypeBrushData Instance()
        {
            return Nested.instance;
        }
        /// <summary>
        /// linearBrush 그라데이션
        /// </summary>
        /// <param name="Offset1">첫번째 GradientStop Offset값(double)</param>
        /// <param name="LineColor1">첫번째 GradientStop Color값(Color.FromArgb())</param>
        /// <param name="Offset2">두번째 GradientStop Offset값(double)</param>
        /// <param name="LineColor2">두번째 GradientStop Color값(Color.FromArgb())</param>
        /// <param name="Offset3">세번째 GradientStop Offset값(double)</param>
        /// <param name="LineColor3">세번째 GradientStop Color값(Color.FromArgb())</param>
        /// <param name="Offset4">네번째 GradientStop Offset값(double)</param>
        /// <param name="LineColor4">네번째 GradientStop Color값(Color.FromArgb())</param>
        /// <param name="Offset5">다섯번째 GradientStop Offset값(double)</param>
        /// <param name="LineColor5">다섯번째 GradientStop Color값(Color.FromArgb())</param>
        /// <returns></returns>
        private LinearGradientBrush LinearBrush(double Offset1, Color LineColor1, double Offset2, Color LineColor2, double Offset3, Color LineColor3, double Offset4, Color LineColor4, double Offset5, Color LineColor5)
        {
            // LinearBrush assembles a gradient from exactly five stops, pairing each offset with
            // the colour that follows it.
            LinearGradientBrush returnLinearGradientBrush = new LinearGradientBrush();
            // Start and end points both at x 0.5 run the gradient from top to bottom in relative
            // coordinates, so the colour changes across the bar's height and not its width.
            returnLinearGradientBrush.StartPoint = new Point(.5, 0);
            returnLinearGradientBrush.EndPoint = new Point(.5, 1);

            // Stops are added in argument order without checks. The offsets passed by
            // EventTypeBrush are 0, 0.05, 0.5, 0.95 and 1, which gives a symmetric band.
            GradientStop gradientStop1 = new GradientStop();
            gradientStop1.Color = LineColor1;
            gradientStop1.Offset = Offset1;
            returnLinearGradientBrush.GradientStops.Add(gradientStop1);

            GradientStop gradientStop2 = new GradientStop();
            gradientStop2.Color = LineColor2;
            gradientStop2.Offset = Offset2;
            returnLinearGradientBrush.GradientStops.Add(gradientStop2);

            GradientStop gradientStop3 = new GradientStop();
            gradientStop3.Color = LineColor3;
            gradientStop3.Offset = Offset3;
            returnLinearGradientBrush.GradientStops.Add(gradientStop3);

            GradientStop gradientStop4 = new GradientStop();
            gradientStop4.Color = LineColor4;
            gradientStop4.Offset = Offset4;
            returnLinearGradientBrush.GradientStops.Add(gradientStop4);

            GradientStop gradientStop5 = new GradientStop();
            gradientStop5.Color = LineColor5;
            gradientStop5.Offset = Offset5;
            returnLinearGradientBrush.GradientStops.Add(gradientStop5);

            return returnLinearGradientBrush;
        }
        /// <summary>
        /// 외부 함수가 이벤트 타입의 브러쉬 색깔을 결정 해줌 
        /// </summary>
        /// <param name="LineType"> TileContainer.LineType LineType</param>
        /// <returns>LinearGradientBrush</returns>        
        public LinearGradientBrush EventTypeBrush(GTileContainer.VNPE_RECORD_TYPE LineType, bool IsDaylightSavingEndtime)
        {
            LinearGradientBrush brush = new LinearGradientBrush();

            // The daylight-saving flag is checked first: when it is true, the record type is
            // ignored entirely and the red end-time brush is returned.
            if (IsDaylightSavingEndtime == false)
            {
                //Manual 브러쉬
                if (LineType == GTileContainer.VNPE_RECORD_TYPE.VNPE_RTYPE_MANUAL)
                {
                    // Every type uses the same layout: black at offsets 0 and 1 as thin edges, the
                    // base colour at 0.05 and 0.95, and a lighter tint at 0.5, so the bar looks
                    // raised in the middle. Here the base is grey 64 and the centre is 120.
                    brush = LinearBrush(0, Color.FromArgb(255, 0, 0, 0), 0.05, Color.FromArgb(255, 64, 64, 64), 0.5, Color.FromArgb(255, 120, 120, 120), 0.95, Color.FromArgb(255, 64, 64, 64), 1, Color.FromArgb(255, 0, 0, 0));
                    return brush;
                }// Alarm 브러쉬
                else if (LineType == GTileContainer.VNPE_RECORD_TYPE.VNPE_RTYPE_ALARM)
                {
                    // Alarm uses an orange base (244,136,1) that brightens to (255,195,120) at the
                    // centre.
                    brush = LinearBrush(0, Color.FromArgb(255, 0, 0, 0), 0.05, Color.FromArgb(255, 244, 136, 1), 0.5, Color.FromArgb(255, 255, 195, 120), 0.95, Color.FromArgb(255, 244, 136, 1), 1, Color.FromArgb(255, 0, 0, 0));
                    return brush;
                }// Motion 브러쉬
                else if (LineType == GTileContainer.VNPE_RECORD_TYPE.VNPE_RTYPE_MOTION)
                {
                    brush = LinearBrush(0, Color.FromArgb(255, 0, 0, 0), 0.05, Color.FromArgb(255, 51, 132, 236), 0.5, Color.FromArgb(255, 132, 185, 253), 0.95, Color.FromArgb(255, 51, 132, 236), 1, Color.FromArgb(255, 0, 0, 0));
                    return brush;
                }// Schedule 브러쉬
                else if (LineType == GTileContainer.VNPE_RECORD_TYPE.VNPE_RTYPE_SCHEDULE)
                {
                    brush = LinearBrush(0, Color.FromArgb(255, 0, 0, 0), 0.05, Color.FromArgb(255, 108, 176, 1), 0.5, Color.FromArgb(255, 155, 253, 0), 0.95, Color.FromArgb(255, 108, 176, 1), 1, Color.FromArgb(255, 0, 0, 0));
                    return brush;
                }// IV Event 브러쉬
                else if (LineType == GTileContainer.VNPE_RECORD_TYPE.VNPE_RTYPE_IV_EVENT)
                {
                    brush = LinearBrush(0, Color.FromArgb(255, 0, 0, 0), 0.05, Color.FromArgb(255, 87, 52, 204), 0.5, Color.FromArgb(255, 131, 101, 231), 0.95, Color.FromArgb(255, 87, 52, 204), 1, Color.FromArgb(255, 0, 0, 0));
                    return brush;
                }//Audio Detection 브러쉬
                else if (LineType == GTileContainer.VNPE_RECORD_TYPE.VNPE_RTYPE_AUDIO_DETECTION)
                {
                    // Uses the cyan Audio Detection colour at the 0.05, 0.5 and 0.95 stops.
                    brush = LinearBrush(0, Color.FromArgb(255, 0, 0, 0), 0.05, Color.FromArgb(255, 0, 210, 255), 0.5, Color.FromArgb(255, 0, 210, 255), 0.95, Color.FromArgb(255, 0, 210, 255), 1, Color.FromArgb(255, 0, 0, 0));
                    return brush;
                }// TimeSearch 브러쉬
                else
                {
                    // Any record type not matched above, not just TimeSearch, falls through to
                    // this pink gradient, so a new enum value would render pink.
                    brush = LinearBrush(0, Color.FromArgb(255, 0, 0, 0), 0.05, Color.FromArgb(255, 223, 70, 135), 0.5, Color.FromArgb(255, 247, 147, 190), 0.95, Color.FromArgb(255, 223, 70, 135), 1, Color.FromArgb(255, 0, 0, 0));
                    return brush;
                }
            }
            else if (IsDaylightSavingEndtime == true)
            {
                // The inner stops use alpha 191 of 255, about 75% opaque, so the red end-time bar
                // lets the background show through while the black edges stay opaque.
                brush = LinearBrush(0, Color.FromArgb(255, 0, 0, 0), 0.05, Color.FromArgb(191, 214, 0, 0), 0.5, Color.FromArgb(191, 255, 109, 109), 0.95, Color.FromArgb(191, 214, 0, 0), 1, Color.FromArgb(255, 0, 0, 0));
                return brush;
            }

            return brush;
        }


        /// <summary>
        /// Returns a solid brush in the same base colour that the 0.05 and 0.95 stops of the
        /// matching EventTypeBrush gradient use. It has no daylight-saving variant.
        /// </summary>
        public SolidColorBrush TypeBrush(GTileContainer.VNPE_RECORD_TYPE LineType)
        {
            SolidColorBrush brush = new SolidColorBrush();

            //Manual 브러쉬
            if (LineType == GTileContainer.VNPE_RECORD_TYPE.VNPE_RTYPE_MANUAL)
            {
                brush = new SolidColorBrush(Color.FromArgb(255, 64, 64, 64));
            }// Alarm 브러쉬
            else if (LineType == GTileContainer.VNPE_RECORD_TYPE.VNPE_RTYPE_ALARM)
            {
                brush = new SolidColorBrush(Color.FromArgb(255, 244, 136, 1));
            }// Motion 브러쉬
            else if (LineType == GTileContainer.VNPE_RECORD_TYPE.VNPE_RTYPE_MOTION)
            {
                brush = new SolidColorBrush(Color.FromArgb(255, 51, 132, 236));
            }// Schedule 브러쉬
            else if (LineType == GTileContainer.VNPE_RECORD_TYPE.VNPE_RTYPE_SCHEDULE)
            {
                brush = new SolidColorBrush(Color.FromArgb(255, 108, 176, 1));
            }// IV Event 브러쉬
            else if (LineType == GTileContainer.VNPE_RECORD_TYPE.VNPE_RTYPE_IV_EVENT)
            {
                brush = new SolidColorBrush(Color.FromArgb(255, 87, 52, 204));
            }//Audio Detection 브러쉬
            else if (LineType == GTileContainer.VNPE_RECORD_TYPE.VNPE_RTYPE_AUDIO_DETECTION)
            {
                brush = new SolidColorBrush(Color.FromArgb(255, 0, 210, 255));
            }// TimeSearch 브러쉬
            else
            {
                // Uses the same fallback as EventTypeBrush: unmatched types get the pink base
                // colour (223,70,135).
                brush = new SolidColorBrush(Color.FromArgb(255, 223, 70, 135));
            }

            return brush;
        }
        /// <summary>
        /// Nested holds the instance in a static readonly field, so type initialization creates it
        /// once per application domain and it cannot be reassigned.
        /// </summary>
        class Nested
        {
            internal static readonly EventTypeBrushData instance = new EventTypeBrushData();
        }
    }
}
