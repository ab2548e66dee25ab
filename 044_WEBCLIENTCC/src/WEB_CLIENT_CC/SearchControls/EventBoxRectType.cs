/*
 * Sorts search-timeline event bars by record type into nine observable collections and gives each
 * copy a vertical gradient and a solid brush for drawing. TypeDataCategoty is the entry point: it
 * clears every collection, refills them from the input list, then calls PreviewDataCategotySum,
 * which publishes the collections as one array in GeoData1. EventTypeBrush builds its gradients
 * through LinearBrush, and TypeBrush returns the matching solid colour. Callers share one instance
 * through Instance, so they all see the same collections and GeoData1.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Media;
using System.Windows;
using System.Windows.Shapes;
using System.Windows.Interactivity;
using WEB_CLIENT_CC.GTileContainer;

namespace WEB_CLIENT_CC.SearchControls
{
    public class EventBoxRectType
    {
        /// <summary>
        /// Returns the object created by Nested's static field initializer, so every call gets the
        /// same instance.
        /// </summary>
        public static EventBoxRectType Instance()
        {
            return Nested.instance;
        }
        #region 컬렉션 클리어ㅡ
        /// <summary>
        /// Empties the nine collections but keeps the same collection objects, so the GeoData1
        /// array, which references them, sees them go empty rather than being replaced.
        /// </summary>
        void CollectionClear()
        {
            MANUALCollection.Clear();
            ALARMCollection.Clear();
            MOTIONCollection.Clear();
            SCHEDULECollection.Clear();
            RTYPE_IV_EVENTCollection.Clear();
            FD_Collection.Clear();
            VIDEOLOSSCollection.Clear();
            AUDIODETECTIONCollection.Clear();
            DstTimeCollection.Clear();
        }
        #endregion
        #region 타입별 데이터 분류
        /// <summary>
        /// Each input item is copied into a new EventBoxRectData with its start and end values, a
        /// brush pair and a record type, then added to the collection for that type; the input
        /// items are not modified. IsDST only matters for types that reach the default case. An
        /// empty list leaves every collection empty and still republishes them.
        /// </summary>
        public void TypeDataCategoty(List<EventBoxRectData> Data, bool IsDST)
        {
            // Advances for every input item, kept or dropped, so a numeric index is the item's
            // position in Data.
            int DstTimeIndex = 0;

            CollectionClear();
            foreach (var DataItem in Data)
            {
                var pData = new EventBoxRectData();
                // Any index beginning with DstArea collapses to exactly DstArea, which the default
                // case tests for. Example: indexes a, DstArea1, b become 0, DstArea, 2, because
                // the counter also advances for the DstArea item. A null index throws here.
                if (DataItem.EventBoxRectDataIndex.StartsWith("DstArea"))
                {
                    pData.EventBoxRectDataIndex = "DstArea";
                }
                else
                {
                    pData.EventBoxRectDataIndex = DstTimeIndex.ToString();
                }
                DstTimeIndex++;
                pData.EventBoxRectDataStartPointLineValue = DataItem.EventBoxRectDataStartPointLineValue;
                pData.EventBoxRectDataEndPointLineValue = DataItem.EventBoxRectDataEndPointLineValue;
                var EventType = DataItem.EventBoxRectDataRecordType;
                // Matches exact enum values, so a flag combination such as MOTION | ALARM (0x0006)
                // goes to default. The DstArea test happens only in default, so a DstArea item
                // with a listed type lands in that type's collection.
                switch (EventType)
                {
                    case VNPE_RECORD_TYPE.VNPE_RTYPE_MANUAL:
                        pData.EventBoxRectDataRecordType = VNPE_RECORD_TYPE.VNPE_RTYPE_MANUAL;
                        pData.EventBoxRectDataBrushColor = EventTypeBrush(VNPE_RECORD_TYPE.VNPE_RTYPE_ALARM, false);
                        pData.EventBoxRectDatasBrushColor = TypeBrush(VNPE_RECORD_TYPE.VNPE_RTYPE_MANUAL, false);
                        MANUALCollection.Add(pData);
                        break;
                    case VNPE_RECORD_TYPE.VNPE_RTYPE_ALARM:
                        pData.EventBoxRectDataRecordType = VNPE_RECORD_TYPE.VNPE_RTYPE_ALARM;
                        pData.EventBoxRectDataBrushColor = EventTypeBrush(VNPE_RECORD_TYPE.VNPE_RTYPE_ALARM, false);
                        pData.EventBoxRectDatasBrushColor = TypeBrush(VNPE_RECORD_TYPE.VNPE_RTYPE_ALARM, false);
                        ALARMCollection.Add(pData);
                        break;
                    case VNPE_RECORD_TYPE.VNPE_RTYPE_MOTION:
                        pData.EventBoxRectDataRecordType = VNPE_RECORD_TYPE.VNPE_RTYPE_MOTION;
                        pData.EventBoxRectDataBrushColor = EventTypeBrush(VNPE_RECORD_TYPE.VNPE_RTYPE_ALARM, false);
                        pData.EventBoxRectDatasBrushColor = TypeBrush(VNPE_RECORD_TYPE.VNPE_RTYPE_MOTION, false);
                        MOTIONCollection.Add(pData);
                        break;
                    case VNPE_RECORD_TYPE.VNPE_RTYPE_SCHEDULE:
                        pData.EventBoxRectDataRecordType = VNPE_RECORD_TYPE.VNPE_RTYPE_SCHEDULE;
                        pData.EventBoxRectDataBrushColor = EventTypeBrush(VNPE_RECORD_TYPE.VNPE_RTYPE_ALARM, false);
                        pData.EventBoxRectDatasBrushColor = TypeBrush(VNPE_RECORD_TYPE.VNPE_RTYPE_SCHEDULE, false);
                        SCHEDULECollection.Add(pData);
                        break;
                    case VNPE_RECORD_TYPE.VNPE_RTYPE_IV_EVENT:
                    // Face detection shares this case: its type is rewritten to IV_EVENT, it goes
                    // into RTYPE_IV_EVENTCollection, and it gets the IV purple solid brush.
                    case VNPE_RECORD_TYPE.VNPE_RTYPE_FACE_DETECTION:
                        pData.EventBoxRectDataRecordType = VNPE_RECORD_TYPE.VNPE_RTYPE_IV_EVENT;
                        pData.EventBoxRectDataBrushColor = EventTypeBrush(VNPE_RECORD_TYPE.VNPE_RTYPE_ALARM, false);

                        pData.EventBoxRectDatasBrushColor = TypeBrush(VNPE_RECORD_TYPE.VNPE_RTYPE_IV_EVENT, false);
                        RTYPE_IV_EVENTCollection.Add(pData);
                        break;
                    case VNPE_RECORD_TYPE.VNPE_RTYPE_AUDIO_DETECTION:
                        pData.EventBoxRectDataRecordType = VNPE_RECORD_TYPE.VNPE_RTYPE_AUDIO_DETECTION;
                        pData.EventBoxRectDataBrushColor = EventTypeBrush(VNPE_RECORD_TYPE.VNPE_RTYPE_AUDIO_DETECTION, false);

                        pData.EventBoxRectDatasBrushColor = TypeBrush(VNPE_RECORD_TYPE.VNPE_RTYPE_AUDIO_DETECTION, false);
                        AUDIODETECTIONCollection.Add(pData);
                        break;
                    case VNPE_RECORD_TYPE.VNPE_RTYPE_VIDEOLOSS:
                        pData.EventBoxRectDataRecordType = VNPE_RECORD_TYPE.VNPE_RTYPE_VIDEOLOSS;
                        pData.EventBoxRectDataBrushColor = EventTypeBrush(VNPE_RECORD_TYPE.VNPE_RTYPE_ALARM, false);
                        pData.EventBoxRectDatasBrushColor = TypeBrush(VNPE_RECORD_TYPE.VNPE_RTYPE_VIDEOLOSS, false);
                        VIDEOLOSSCollection.Add(pData);
                        break;
                    default:
                        // Unlisted types are dropped unless IsDST is set and the index is DstArea;
                        // those become VNPE_RTYPE_NONE entries in DstTimeCollection with a red
                        // solid brush, since TypeBrush with true ignores the type.
                        if (IsDST)
                        {
                            if (pData.EventBoxRectDataIndex == "DstArea")
                            {
                                pData.EventBoxRectDataRecordType = VNPE_RECORD_TYPE.VNPE_RTYPE_NONE;
                                pData.EventBoxRectDataBrushColor = EventTypeBrush(VNPE_RECORD_TYPE.VNPE_RTYPE_ALARM, false);
                                pData.EventBoxRectDatasBrushColor = TypeBrush(VNPE_RECORD_TYPE.VNPE_RTYPE_SCHEDULE, true);
                                DstTimeCollection.Add(pData);
                            }
                        }
                        break;
                }
            }
            // Runs on every call, even for an empty Data, so DataList1 is cleared and GeoData1
            // rebuilt each time.
            PreviewDataCategotySum();
        }
        #endregion

        #region 타입별 데이터 커서 라인 합산 Geometry
        /// <summary>
        /// Clears DataList1 and points GeoData1 at a new array of the nine collections in a fixed
        /// order: manual, schedule, motion, alarm, IV event, face detection, video loss, audio
        /// detection, DST. Code indexing GeoData1 must follow this order, which differs from the
        /// field order.
        /// </summary>
        void PreviewDataCategotySum()
        {
            DataList1.Clear();
            // The array is really ObservableCollection<EventBoxRectData>[] seen as Object[]; by
            // array covariance, storing any other type into a GeoData1 slot throws
            // ArrayTypeMismatchException.
            Object[] GeoTemp1 = new ObservableCollection<EventBoxRectData>[]{
                          MANUALCollection,
                       SCHEDULECollection,
                       MOTIONCollection,
                       ALARMCollection,
                       RTYPE_IV_EVENTCollection,
                       FD_Collection,
                       VIDEOLOSSCollection,
                       AUDIODETECTIONCollection,
                       DstTimeCollection,
                                };
            // Holds references, not copies, so later Clear or Add calls on the collections show
            // through GeoData1 without calling this again.
            GeoData1 = GeoTemp1;

        }
        #endregion

        #region 선 그라디언트 그리기
        /// <summary>
        /// Builds a top-to-bottom gradient: StartPoint (0.5,0) and EndPoint (0.5,1) are relative to
        /// the painted area, and the five stops are added in argument order with the offsets given.
        /// Callers pass 0, 0.05, 0.5, 0.95 and 1, giving dark edges, a coloured band and a centre
        /// tint.
        /// </summary>
        System.Windows.Media.LinearGradientBrush LinearBrush(double Offset1, Color LineColor1,
            double Offset2, Color LineColor2,
            double Offset3, Color LineColor3,
            double Offset4, Color LineColor4,
            double Offset5, Color LineColor5)
        {
            System.Windows.Media.LinearGradientBrush pBrush = new LinearGradientBrush();
            pBrush.StartPoint = new System.Windows.Point(0.5,0);		pBrush.EndPoint = new System.Windows.Point(0.5,1);

            GradientStop Stop1 = new GradientStop();
            Stop1.Color = LineColor1;
            Stop1.Offset = Offset1;
            pBrush.GradientStops.Add(Stop1);

            GradientStop Stop2 = new GradientStop();
            Stop2.Color = LineColor2;
            Stop2.Offset = Offset2;
            pBrush.GradientStops.Add(Stop2);

            GradientStop Stop3 = new GradientStop();
            Stop3.Color = LineColor3;
            Stop3.Offset = Offset3;
            pBrush.GradientStops.Add(Stop3);

            GradientStop Stop4 = new GradientStop();
            Stop4.Color = LineColor4;
            Stop4.Offset = Offset4;
            pBrush.GradientStops.Add(Stop4);

            GradientStop Stop5 = new GradientStop();
            Stop5.Color = LineColor5;
            Stop5.Offset = Offset5;
            pBrush.GradientStops.Add(Stop5);

            return pBrush;
        }

        #endregion
        #region 선 타입 브러쉬 설정

        /// <summary>
        /// Returns a new gradient on each call. With IsDaylightSavingEndtime false it picks by
        /// LineType: manual grey, alarm orange, motion blue, schedule green, IV event purple, audio
        /// detection cyan, and pink for all other types, face detection and video loss included.
        /// With true, LineType is ignored and a red DST gradient is returned.
        /// </summary>
        public System.Windows.Media.LinearGradientBrush EventTypeBrush(VNPE_RECORD_TYPE LineType, bool IsDaylightSavingEndtime)
        {
            System.Windows.Media.LinearGradientBrush pBrush = new LinearGradientBrush();


            if (IsDaylightSavingEndtime == false)
            {
                if (LineType == VNPE_RECORD_TYPE.VNPE_RTYPE_MANUAL)
                {
                    // Each coloured gradient's 0.05 and 0.95 stops use the colour TypeBrush
                    // returns for the same type, so bar and solid marker match.
                    pBrush = LinearBrush(0.00, Color.FromArgb(255, 0, 0, 0),
                        0.05, Color.FromArgb(255, 64, 64, 64),
                        0.50, Color.FromArgb(255, 120, 120, 120),
                        0.95, Color.FromArgb(255, 64, 64, 64),
                        1.00, Color.FromArgb(255, 0, 0, 0));

                    return pBrush;
                }
                else if (LineType == VNPE_RECORD_TYPE.VNPE_RTYPE_ALARM)
                {
                    pBrush = LinearBrush(0.00, Color.FromArgb(255, 0, 0, 0),
                        0.05, Color.FromArgb(255, 244, 136, 1),
                        0.50, Color.FromArgb(255, 255, 195, 120),
                        0.95, Color.FromArgb(255, 244, 136, 1),
                        1.00, Color.FromArgb(255, 0, 0, 0));
                    return pBrush;
                }
                else if (LineType == VNPE_RECORD_TYPE.VNPE_RTYPE_MOTION)
                {
                    pBrush = LinearBrush(0.00, Color.FromArgb(255, 0, 0, 0),
                        0.05, Color.FromArgb(255, 51, 132, 236),
                        0.50, Color.FromArgb(255, 132, 185, 253),
                        0.95, Color.FromArgb(255, 51, 132, 236),
                        1.00, Color.FromArgb(255, 0, 0, 0));

                    return pBrush;
                }
                else if (LineType == VNPE_RECORD_TYPE.VNPE_RTYPE_SCHEDULE)
                {
                    pBrush = LinearBrush(0.00, Color.FromArgb(255, 0, 0, 0),
                        0.05, Color.FromArgb(255, 108, 176, 1),
                        0.50, Color.FromArgb(255, 155, 253, 0),
                        0.95, Color.FromArgb(255, 108, 176, 1),
                        1.00, Color.FromArgb(255, 0, 0, 0));

                    return pBrush;
                }
                else if (LineType == VNPE_RECORD_TYPE.VNPE_RTYPE_IV_EVENT)
                {
                    pBrush = LinearBrush(0.00, Color.FromArgb(255, 0, 0, 0),
                        0.05, Color.FromArgb(255, 87, 52, 204),
                        0.50, Color.FromArgb(255, 131, 101, 231),
                        0.95, Color.FromArgb(255, 87, 52, 204),
                       1.00, Color.FromArgb(255, 0, 0, 0));
                    return pBrush;
                }
                else if (LineType == VNPE_RECORD_TYPE.VNPE_RTYPE_AUDIO_DETECTION)
                {
                    // Uses the cyan of the audio detection solid brush at 0.05, 0.50 and 0.95.
                    pBrush = LinearBrush(0.00, Color.FromArgb(255, 0, 0, 0),
                        0.05, Color.FromArgb(255, 0, 210, 255),
                        0.50, Color.FromArgb(255, 0, 210, 255),
                        0.95, Color.FromArgb(255, 0, 210, 255),
                       1.00, Color.FromArgb(255, 0, 0, 0));
                    return pBrush;
                }
                else
                {
                    pBrush = LinearBrush(0.00, Color.FromArgb(255, 0, 0, 0),
                        0.05, Color.FromArgb(255, 223, 70, 135),
                        0.50, Color.FromArgb(255, 247, 147, 190),
                        0.95, Color.FromArgb(255, 223, 70, 135),
                       1.00, Color.FromArgb(255, 0, 0, 0));
                    return pBrush;
                }

            }
            else
            {
                if (IsDaylightSavingEndtime)
                {
                    // Starts fully transparent (alpha 0) at the top, uses reds at alpha 191, about
                    // 75% opaque, in the middle stops, and ends on opaque black.
                    pBrush = LinearBrush(0.00, Color.FromArgb(0, 0, 0, 0),
                        0.050, Color.FromArgb(191, 214, 000, 000),
                        0.50, Color.FromArgb(191, 255, 109, 109),
                        0.95, Color.FromArgb(191, 214, 000, 000),
                        1.00, Color.FromArgb(255, 0, 0, 0));   //End Position 5

                    return pBrush;
                }
        }
            return pBrush;
        }
        #endregion
        #region 선타입 브러쉬

        /// <summary>
        /// Returns a new brush on each call. With IsDst true every type gets Colors.Red. Otherwise
        /// manual, alarm, motion, schedule, IV event or face detection, and audio detection get
        /// their own colours; every other type, video loss included, gets pink (223,70,135).
        /// </summary>
        public System.Windows.Media.SolidColorBrush TypeBrush(VNPE_RECORD_TYPE LineType, bool IsDst)
        {
            System.Windows.Media.SolidColorBrush pBrush = new SolidColorBrush();

            if (IsDst == false)
            {
                if (LineType == VNPE_RECORD_TYPE.VNPE_RTYPE_MANUAL)
                {
                    pBrush = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 64, 64, 64));
                }
                else if (LineType == VNPE_RECORD_TYPE.VNPE_RTYPE_ALARM)
                {
                    pBrush = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 244, 136, 1));
                }
                else if (LineType == VNPE_RECORD_TYPE.VNPE_RTYPE_MOTION)
                {
                    pBrush = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 51, 132, 236));
                }
                else if (LineType == VNPE_RECORD_TYPE.VNPE_RTYPE_SCHEDULE)
                {
                    pBrush = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 108, 176, 1));
                }
                else if (LineType == VNPE_RECORD_TYPE.VNPE_RTYPE_IV_EVENT || LineType == VNPE_RECORD_TYPE.VNPE_RTYPE_FACE_DETECTION)
                {
                    pBrush = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 87, 52, 204));
                }
                else if (LineType == VNPE_RECORD_TYPE.VNPE_RTYPE_AUDIO_DETECTION)
                {
                    pBrush = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 0, 210, 255));
                }
                else
                {
                    pBrush = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 223, 70, 135));
                }
            }
            else
            {
                pBrush = new SolidColorBrush(System.Windows.Media.Colors.Red);
            }
            return pBrush;
        }
        #endregion
        //Select Cursor Line Collection!!!

        ObservableCollection<EventBoxRectData> MANUALCollection = new ObservableCollection<EventBoxRectData>();
        /// <summary>
        /// The nine collections are created once with the instance and are only cleared and
        /// refilled, never replaced, so references held through GeoData1 stay valid.
        /// </summary>
        ObservableCollection<EventBoxRectData> ALARMCollection = new ObservableCollection<EventBoxRectData>();
        ObservableCollection<EventBoxRectData> MOTIONCollection = new ObservableCollection<EventBoxRectData>();
        ObservableCollection<EventBoxRectData> SCHEDULECollection = new ObservableCollection<EventBoxRectData>();
        ObservableCollection<EventBoxRectData> RTYPE_IV_EVENTCollection = new ObservableCollection<EventBoxRectData>();
        ObservableCollection<EventBoxRectData> FD_Collection = new ObservableCollection<EventBoxRectData>();
        ObservableCollection<EventBoxRectData> VIDEOLOSSCollection = new ObservableCollection<EventBoxRectData>();
        ObservableCollection<EventBoxRectData> AUDIODETECTIONCollection = new ObservableCollection<EventBoxRectData>();
        ObservableCollection<EventBoxRectData> DstTimeCollection = new ObservableCollection<EventBoxRectData>();
       public List<System.Windows.Media.GeometryGroup> DataList1 = new List<System.Windows.Media.GeometryGroup>();
        public Object[] GeoData = new Object[9];
        /// <summary>
        /// Starts as nine null slots; after the first TypeDataCategoty call it holds the
        /// collections in PreviewDataCategotySum's order.
        /// </summary>
        public Object[] GeoData1 = new Object[9];
        public bool IsDstTime = new bool();
        class Nested
        {
            internal static readonly EventBoxRectType instance = new EventBoxRectType();
        }
    }
}
