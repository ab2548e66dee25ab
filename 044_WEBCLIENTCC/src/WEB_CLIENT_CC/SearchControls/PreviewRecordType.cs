/*
 * Turns a list of recording segments into a one-row colored timeline bitmap. TypeDataCategory runs
 * first: it reads each row's start, end and record type, gives the row a color and files it into a
 * per-type collection. PreviewRecordResult then calls PreviewDataCategotySum, which flattens those
 * collections into Content in a fixed order. It then paints each entry as a rectangle on a 24*60
 * scale stretched across the bitmap's width. The collections and Content belong to the one
 * process-wide instance returned by Instance, so each new categorization replaces the previous
 * one.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;

using WEB_CLIENT_CC.GTileContainer;
using System.Windows.Media.Imaging;

namespace WEB_CLIENT_CC.SearchControls
{
    public class PreviewRecordType
    {
        /// <summary>
        /// When true, TypeDataCategory keeps rows whose type matches none of its listed cases,
        /// marking them VNPE_RTYPE_NONE in red; when false such rows are dropped.
        /// </summary>
        public bool IsDst = false;
        private bool IsSumData = false;
        private bool IsIntervalData = false;
        /// <summary>
        /// PreviewDataCategotySum replaces this with a nine-element array of the per-type
        /// collections, so the initial eight-slot size does not last past the first summing.
        /// </summary>
        public object[] GeoData = new object[8];
        /// <summary>
        /// The flattened segments that PreviewRecordResult draws; they are cleared and rebuilt from
        /// the collections on every render.
        /// </summary>
        public List<PreviewMeta> Content = new List<PreviewMeta>();
        // ==> Time Search mode 封包	
        private ObservableCollection<PreviewMeta> MANUALCollection = new ObservableCollection<PreviewMeta>();
        private ObservableCollection<PreviewMeta> ALARMCollection = new ObservableCollection<PreviewMeta>();
        private ObservableCollection<PreviewMeta> MOTIONCollection = new ObservableCollection<PreviewMeta>();
        private ObservableCollection<PreviewMeta> SCHEDULECollection = new ObservableCollection<PreviewMeta>();
        private ObservableCollection<PreviewMeta> RTYPE_IV_EVENTCollection = new ObservableCollection<PreviewMeta>();	// smart/ VA event
        private ObservableCollection<PreviewMeta> FD_Collection = new ObservableCollection<PreviewMeta>();				// face detection
        private ObservableCollection<PreviewMeta> VIDEOLOSSCollection = new ObservableCollection<PreviewMeta>();		// video loss
        private ObservableCollection<PreviewMeta> AUDIODETECTIONCollection = new ObservableCollection<PreviewMeta>();	// audio detection
        private ObservableCollection<PreviewMeta> DSTCollection = new ObservableCollection<PreviewMeta>();
        //==
        private List<object[]> PreviewData = new List<object[]>();
        private PreviewMeta SumDataPreviewMeta = new PreviewMeta();	// the meta for timeline one bar
        public void PreviewDataCategotySum()
        {
            // The order of this array sets the draw order: entries from later collections are
            // painted over earlier ones where they overlap, so DST entries end up on top.
            GeoData = new object[] { MANUALCollection, SCHEDULECollection, MOTIONCollection, RTYPE_IV_EVENTCollection, FD_Collection, ALARMCollection, VIDEOLOSSCollection, AUDIODETECTIONCollection, DSTCollection};
            Content.Clear();
            foreach (ObservableCollection<PreviewMeta> _collection in GeoData)// 合併所有的Sub Collectiom
            {
                foreach (var _data in _collection)
                {
                    Content.Add(_data);
                }
            }
        }
        public void BitClear()
        {

        }
        public WriteableBitmap PreviewRecordResult(int previewWidth, int previewHeight)
        {
            // Rebuilds Content before drawing, so the bitmap always reflects the latest
            // TypeDataCategory call.
            PreviewDataCategotySum();
            // Positions are read on a 0 to 1440 scale (24*60), which is mapped onto the bitmap's
            // width minus one.
            int totalS = 24 * 60;
            WriteableBitmap timelineOneRow = new WriteableBitmap(previewWidth, previewHeight);
            // The division is done on integers before the result becomes a double, so for an
            // 800-pixel bitmap this is 799/1440 = 0, which the next check raises to 1.
            double perPixelLength = (timelineOneRow.PixelWidth - 1) / totalS;
            if (perPixelLength < 1)// 不能為<1 不然會匯出一條白線在矩陣外，導致ErrorCode: 0
                perPixelLength = 1;
            for (int i = 0; i < Content.Count; i++)
            {
                double _beginX = Content[i].StartPoint * perPixelLength;
                double _endX = Content[i].EndPoint * perPixelLength;
                // With perPixelLength 1 and an 800-pixel width, a StartPoint of 720 becomes
                // 720/1440*799 = 399.5, which the int cast at draw time truncates to 399.
                _beginX = ((_beginX / totalS) * (timelineOneRow.PixelWidth - 1));
                _endX = ((_endX / totalS) * (timelineOneRow.PixelWidth - 1));
                double _Length = _endX - _beginX;
                // Very short segments are widened to one pixel so that they still show on the bar.
                if (_Length < 1)// 若不能為<1 則再秀一點 不然會匯出一條黑線
                    _endX = _beginX + 1;
                // Typed entries are filled over the full height with their brush color; NONE
                // entries only get a red outline, inset one pixel from the top and bottom.
                if (Content[i].RecordType != VNPE_RECORD_TYPE.VNPE_RTYPE_NONE)
                {
                    timelineOneRow.FillRectangle((int)_beginX, 0, (int)_endX, previewHeight, Content[i].BrushColor.Color);
                }
                else
                {
                    timelineOneRow.DrawRectangle((int)_beginX, 1, (int)_endX, previewHeight - 2, Colors.Red);
                }
            }
            return timelineOneRow;
        }
        public static PreviewRecordType Instance()
        {
            // Every caller shares this single instance and therefore the same collections and
            // Content.
            return Nested.instance;
        }

        private class Nested
        {
            /// <summary>
            /// The explicit static constructor makes the CLR create the instance when Nested is
            /// first touched, which happens on the first Instance call, and the CLR runs it only
            /// once.
            /// </summary>
            static Nested()
            {
            }

            internal static readonly PreviewRecordType instance = new PreviewRecordType();
        }
        // 資料分類	
        private void CollectionClear()
        {
            // Empties every per-type collection so that a new categorization does not mix with
            // earlier data.
            MANUALCollection.Clear();
            ALARMCollection.Clear();
            MOTIONCollection.Clear();
            SCHEDULECollection.Clear();
            RTYPE_IV_EVENTCollection.Clear();
            FD_Collection.Clear();
            VIDEOLOSSCollection.Clear();
            AUDIODETECTIONCollection.Clear();
            DSTCollection.Clear();
        }
        /// <summary>
        /// Each row needs at least three elements: [0] and [1] must be boxed doubles, because
        /// unboxing any other numeric type throws InvalidCastException, and [2] is a boxed
        /// VNPE_RECORD_TYPE or null.
        /// </summary>
        public void TypeDataCategory(List<object[]> Data)
        {
            int _index = 0;
            CollectionClear();
            foreach (object[] _data in Data)
            {
                PreviewMeta _previewMeta = new PreviewMeta();
                // Index counts every input row, dropped ones included, so with rows manual, none
                // and motion and IsDst false, the kept entries get indices 0 and 2.
                _previewMeta.Index = _index++;
                _previewMeta.StartPoint = (double)_data[0];
                _previewMeta.EndPoint = (double)_data[1];
                VNPE_RECORD_TYPE recordType = VNPE_RECORD_TYPE.VNPE_RTYPE_NONE;
                // A missing type is treated the same as VNPE_RTYPE_NONE.
                if (_data[2] != null)
                {
                    recordType = (VNPE_RECORD_TYPE)_data[2];
                }
                else
                {
                    recordType = VNPE_RECORD_TYPE.VNPE_RTYPE_NONE;
                }
                if (recordType == VNPE_RECORD_TYPE.VNPE_RTYPE_MANUAL)
                {
                    _previewMeta.RecordType = VNPE_RECORD_TYPE.VNPE_RTYPE_MANUAL;
                    _previewMeta.BrushColor = TypeBrush(VNPE_RECORD_TYPE.VNPE_RTYPE_MANUAL);
                    MANUALCollection.Add(_previewMeta);
                }
                else if (recordType == VNPE_RECORD_TYPE.VNPE_RTYPE_ALARM)
                {
                    _previewMeta.RecordType = VNPE_RECORD_TYPE.VNPE_RTYPE_ALARM;
                    _previewMeta.BrushColor = TypeBrush(VNPE_RECORD_TYPE.VNPE_RTYPE_ALARM);
                    ALARMCollection.Add(_previewMeta);
                }
                else if (recordType == VNPE_RECORD_TYPE.VNPE_RTYPE_MOTION)
                {
                    _previewMeta.RecordType = VNPE_RECORD_TYPE.VNPE_RTYPE_MOTION;
                    _previewMeta.BrushColor = TypeBrush(VNPE_RECORD_TYPE.VNPE_RTYPE_MOTION);
                    MOTIONCollection.Add(_previewMeta);
                }
                else if (recordType == VNPE_RECORD_TYPE.VNPE_RTYPE_SCHEDULE)
                {
                    _previewMeta.RecordType = VNPE_RECORD_TYPE.VNPE_RTYPE_SCHEDULE;
                    _previewMeta.BrushColor = TypeBrush(VNPE_RECORD_TYPE.VNPE_RTYPE_SCHEDULE);
                    SCHEDULECollection.Add(_previewMeta);
                }
                else if (recordType == VNPE_RECORD_TYPE.VNPE_RTYPE_IV_EVENT || recordType == VNPE_RECORD_TYPE.VNPE_RTYPE_FACE_DETECTION)	// VA/face detection
                {
                    // Face detection rows are folded into the IV event collection and relabelled
                    // IV_EVENT, sharing its color, so the two are never told apart when drawn.
                    _previewMeta.RecordType = VNPE_RECORD_TYPE.VNPE_RTYPE_IV_EVENT;
                    _previewMeta.BrushColor = TypeBrush(VNPE_RECORD_TYPE.VNPE_RTYPE_IV_EVENT);
                    RTYPE_IV_EVENTCollection.Add(_previewMeta);
                }
                else if (recordType == VNPE_RECORD_TYPE.VNPE_RTYPE_AUDIO_DETECTION)	// audio detection
                {
                    _previewMeta.RecordType = VNPE_RECORD_TYPE.VNPE_RTYPE_AUDIO_DETECTION;
                    _previewMeta.BrushColor = TypeBrush(VNPE_RECORD_TYPE.VNPE_RTYPE_AUDIO_DETECTION);
                    AUDIODETECTIONCollection.Add(_previewMeta);
                }
                else if (recordType == VNPE_RECORD_TYPE.VNPE_RTYPE_VIDEOLOSS) // video loss
                {
                    _previewMeta.RecordType = VNPE_RECORD_TYPE.VNPE_RTYPE_VIDEOLOSS;
                    _previewMeta.BrushColor = TypeBrush(VNPE_RECORD_TYPE.VNPE_RTYPE_VIDEOLOSS);
                    VIDEOLOSSCollection.Add(_previewMeta);
                }
                else if (IsDst)// VNPE_RTYPE_NONE	
                {
                    // Reached for NONE and for any type not matched above; without IsDst these
                    // rows are stored nowhere and vanish from the timeline.
                    SolidColorBrush _brush = new SolidColorBrush(Colors.Red);
                    _previewMeta.RecordType = VNPE_RECORD_TYPE.VNPE_RTYPE_NONE;
                    _previewMeta.BrushColor = _brush;
                    DSTCollection.Add(_previewMeta);
                }
            }
        }

        /// <summary>
        /// Builds a new brush on every call; a type with no listed color falls back to a
        /// parameterless SolidColorBrush.
        /// </summary>
        private SolidColorBrush TypeBrush(VNPE_RECORD_TYPE LineType)
        {
            SolidColorBrush _brush = new SolidColorBrush();
            if (LineType == VNPE_RECORD_TYPE.VNPE_RTYPE_MANUAL)
            {
                _brush = new SolidColorBrush(Color.FromArgb(255, 64, 64, 64));
            }
            else if (LineType == VNPE_RECORD_TYPE.VNPE_RTYPE_ALARM)
            {
                _brush = new SolidColorBrush(Color.FromArgb(255, 244, 136, 1));
            }
            else if (LineType == VNPE_RECORD_TYPE.VNPE_RTYPE_MOTION)
            {
                _brush = new SolidColorBrush(Color.FromArgb(255, 51, 132, 236));
            }
            else if (LineType == VNPE_RECORD_TYPE.VNPE_RTYPE_SCHEDULE)
            {
                _brush = new SolidColorBrush(Color.FromArgb(255, 108, 176, 1));
            }
            else if (LineType == VNPE_RECORD_TYPE.VNPE_RTYPE_IV_EVENT || LineType == VNPE_RECORD_TYPE.VNPE_RTYPE_FACE_DETECTION)	// VA/face detection
            {
                _brush = new SolidColorBrush(Color.FromArgb(255, 87, 52, 204));
            }
            else if (LineType == VNPE_RECORD_TYPE.VNPE_RTYPE_AUDIO_DETECTION)	// audio detection
            {
                _brush = new SolidColorBrush(Color.FromArgb(255, 0, 210, 255));
            }
            else if (LineType == VNPE_RECORD_TYPE.VNPE_RTYPE_VIDEOLOSS)	// video loss
            {
                _brush = new SolidColorBrush(Color.FromArgb(255, 223, 70, 135));
            }
            return _brush;
        }

        /// <summary>
        /// 取得PreviewRecordTypeData到List裡的東西
        /// </summary>
        /// <param name="MetaData">the meta of one timeline segment</param>
        private void PriviewOneDataArray(PreviewMeta MetaData)
        {
            // A null meta is ignored. Anything added here is wiped the next time
            // PreviewDataCategotySum rebuilds Content.
            if (MetaData != null)
            {
                Content.Add(MetaData);  // 真正的lineData
            }
        }
    }
}
