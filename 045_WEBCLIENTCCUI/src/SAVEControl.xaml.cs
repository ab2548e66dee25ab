/*
 * Lets the user capture, print and record the selected video tile, and enables each of the three
 * buttons from that tile's status and media state. Each click first raises saveExecute so the host
 * can act; for print and capture, the host is then expected to supply a visual through
 * SetPrintPage or SetCaptureImage. Capture renders that visual and writes it to a user-chosen file
 * as JPEG (via FluxJpeg) or as a hand-built 32-bit bitmap. Recording only passes the chosen file's
 * stream to subscribers. SequenceStart/SequenceStop suspend and restore button updates, and every
 * change to button state is queued through the Dispatcher.
 */
#region Using

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using WEB_CLIENT_CC.Common;

using WEB_CLIENT_CC;
using WEB_CLIENT_CC.Structs;
using WEB_CLIENT_CC.SearchControls;
using System.Windows.Browser;
using DataMan.Diagnostics;
using CommonClassLibrary.CommonWindow;
using WEB_CLIENT_CC.GTileContainer;
using System.Windows.Media.Imaging;
using System.Windows.Printing;
using System.IO;

using FluxJpeg.Core;
using FluxJpeg.Core.Encoder;
using LangLib_SL;
#endregion
namespace WEB_CLIENT_CC_UI
{
    /// <summary>
    /// Subscribers get the command, a writable stream (non-null only for RECORD_START), an image
    /// type (CAP in every call shown here) and the file name (empty unless recording starts).
    /// </summary>
    public delegate void saveExecuted(object sender, SAVE_CMD cmd, Stream stream, SAVE_IMG img, String filename);
 
    public partial class SAVEControl : UserControl
    {
        /// <summary>
        /// Raised before any print, capture or record work; each click handler does nothing further
        /// while no handler is attached.
        /// </summary>
        public event saveExecuted saveExecute;

        /// <summary>
        /// Last mode passed to SetMode, kept so SequenceStop can reapply it.
        /// </summary>
        UI_MODE _mode;
        /// <summary>
        /// While true, SetClickedTile returns early, so no button is enabled during a sequence.
        /// </summary>
        bool _Sequencing = false;
        /// <summary>
        /// Foreground brushes captured from the XAML buttons at construction, used to restore each
        /// button's look when it is enabled again.
        /// </summary>
        Brush _capture;
        Brush _print;
        Brush _record;
        /// <summary>
        /// Shared gray brush that marks every disabled button.
        /// </summary>
        Brush _disabled;

        /// <summary>
        /// Set by Connect and cleared by Disconnect.
        /// </summary>
        Boolean _IsConnect = false;
        
        public SAVEControl()
        {
            // Must run before the fields below read the buttons' Foreground, or they would be
            // null.
            InitializeComponent();

            _capture = BTN_CAPTURE.Foreground;
            _print   = BTN_PRINT.Foreground;
            _record  = BTN_RECORD.Foreground;
            _disabled = new SolidColorBrush(Colors.Gray);

            BTN_CAPTURE.Click += new RoutedEventHandler(BTN_CAPTURE_Click);
            BTN_PRINT.Click += new RoutedEventHandler(BTN_PRINT_Click);
            BTN_RECORD.Click += new RoutedEventHandler(BTN_RECORD_Click);

            // Tooltip texts are looked up by key through the multilingual library, so changing a
            // key string changes which translation is shown.
            BTN_CAPTURE.ButtonToolTipText = LangLib_SL.MultilingualOperation.GetTransText("CAPTURE ");
            BTN_PRINT.ButtonToolTipText   = LangLib_SL.MultilingualOperation.GetTransText("PRINT ");
            BTN_RECORD.ButtonToolTipText  = LangLib_SL.MultilingualOperation.GetTransText("RECORD ");

            // The elapsed-time text is shown only while the pointer is over the progress bar.
            PB_RECTIMEBAR.MouseEnter += new MouseEventHandler(PB_RECTIMEBAR_MouseEnter);
            PB_RECTIMEBAR.MouseLeave += new MouseEventHandler(PB_RECTIMEBAR_MouseLeave);

            // Buttons start disabled; they become usable only after SetClickedTile sees a
            // connected tile.
            AllDisable();
        }

        private void PB_RECTIMEBAR_MouseLeave(object sender, MouseEventArgs e)
        {
            TB_RECTIME.Visibility = Visibility.Collapsed;
        }

        private void PB_RECTIMEBAR_MouseEnter(object sender, MouseEventArgs e)
        {
            TB_RECTIME.Visibility = Visibility.Visible;
        }

        public void SetMode(UI_MODE mode)
        {
            // Stored at once, while the visibility change below is queued to run later on the UI
            // thread.
            _mode = mode;
            this.Dispatcher.BeginInvoke(() =>
                
            {
                switch (mode)
                {
                    case UI_MODE.RTX:
                        this.Visibility = Visibility.Visible;
                        break;
                    case UI_MODE.POD: 
                        this.Visibility = Visibility.Visible;
                        break;
                    case UI_MODE.PTZ:
                        this.Visibility = Visibility.Collapsed;
                        break;
                    // OFF disables the buttons but leaves the control's visibility as it was.
                    case UI_MODE.OFF:
                        AllDisable();
                        break;
                    default:
                        break;
                } 
                    
            });

        }

        void BTN_RECORD_Click(object sender, RoutedEventArgs e)
        {
            // Whether to stop or start is decided by the selected tile's own _recording flag, not
            // by the button state.
            TileInfo _info = TileInfos.Instance.GetSelectedTileInfo();

            if (_info._recording == true)   // 현재 녹화중 : Stop record.
            {
                    if (null != saveExecute)
                    {
                        // Stop carries no stream and an empty name; subscribers end the recording
                        // themselves.
                        saveExecute(this, SAVE_CMD.RECORD_STOP, null, SAVE_IMG.CAP, "");
                    }
            }
            else                            // Start record
            {
                if (null != saveExecute)
                {
                    // The dialog is opened only when a subscriber exists, so no file is created
                    // that nobody would write to.
                    SaveFileDialog sfd = new SaveFileDialog();

                    sfd.Filter = "AVI Files (*.avi)|*.avi";
                    sfd.DefaultExt = ".avi";
                    try
                    {
                        // ShowDialog returns a nullable bool; only an explicit true continues.
                        if (sfd.ShowDialog().Value == true)
                        {
                            // Extension is taken after the last dot, e.g. "clip.AVI" gives "AVI",
                            // which matches case-insensitively. With no dot, LastIndexOf returns
                            // -1 and the whole name is compared.
                            int nportIndex = sfd.SafeFileName.LastIndexOf(".");
                            string szExt = sfd.SafeFileName.Substring(nportIndex + 1);
 
                            if (!(string.Compare(szExt, "avi", StringComparison.CurrentCultureIgnoreCase) == 0))
                            {
                                return;
                            }

                            try
                            {
                 
                                // The opened stream is handed to subscribers and this control
                                // never closes it, so the handler owns it from here.
                                Stream stream = sfd.OpenFile();
                                if (null != saveExecute)
                                    saveExecute(this, SAVE_CMD.RECORD_START, stream, SAVE_IMG.CAP, sfd.SafeFileName);
                            }
                            catch (Exception)
                            {
                                // Only a failure to open or pass on the stream reaches this
                                // handler; dialog or name-parsing failures go to the outer catch.
                                CommonClassLibrary.CommonWindow.WindowManager.ShowErrWindow(MultilingualOperation.GetTransText("Write protected."));   //Write protected.
                            }
                        }
                    }
                    catch(Exception)
                    {
                        CommonClassLibrary.CommonWindow.WindowManager.ShowErrWindow(MultilingualOperation.GetTransText("The requested file is not valid, or the file path is invalid."));  //The requested file is not valid, or the file path is invalid.
                    }

                }
            }
        }

        /// <summary>
        /// Visual sent to the printer; it is read when the page is printed, not when it is set.
        /// </summary>
        UIElement _PrintPage;
        public void SetPrintPage(UIElement page)
        {
            _PrintPage = page;
        }
        void BTN_PRINT_Click(object sender, RoutedEventArgs e)
        {
            if (null != saveExecute)
            {
                // The handler runs synchronously before the print job is built, so a page it sets
                // through SetPrintPage is used for this print.
                saveExecute(this, SAVE_CMD.PRINT, null, SAVE_IMG.CAP, "");

                // Blocks the calling (UI) thread for 500 ms before the print job starts.
                System.Threading.Thread.Sleep(500);

                PrintDocument print = new PrintDocument();
                // Runs once per page; with no page set, an error window is shown and PageVisual is
                // left unassigned.
                print.PrintPage += (s, args) =>
                    {
                        if (null != _PrintPage)
                        {
                            args.PageVisual = _PrintPage;
                        }
                        else
                        {
                            WindowManager.ShowWindow(ButtonType.OnlyOKButton, WindowType.ErrorWindow, "Failed to print out");
                        }
                    };

                print.Print("");
            }
        }

        /// <summary>
        /// Visual rendered into the saved image; a null value makes capture show an error after the
        /// file is chosen.
        /// </summary>
        UIElement _CaptureImage;
        public void SetCaptureImage(UIElement image)
        {
            _CaptureImage = image;            
        }
        void BTN_CAPTURE_Click(object sender, RoutedEventArgs e)
        {
            if (null == saveExecute)
                return;

            // Raised first so the host can update the capture visual through SetCaptureImage
            // before it is rendered below.
            saveExecute(this, SAVE_CMD.CAPTURE, null, SAVE_IMG.CAP, "");

            System.Threading.Thread.Sleep(500);
            
            SaveFileDialog sfd = new SaveFileDialog();

            sfd.Filter = "JPEG Files (*.jpg)| *.jpg |Bitmap Files (*.bmp)|*.bmp ";
            sfd.DefaultExt = ".jpg";

            if (sfd.ShowDialog().Value == true)
            {
                int nportIndex = sfd.SafeFileName.LastIndexOf(".");
                string szExt = sfd.SafeFileName.Substring(nportIndex + 1);
                SAVE_IMG type = SAVE_IMG.CAP;
                // Names whose extension is not jpg, jpeg or bmp (any case) are dropped silently,
                // and no stream is opened for them.
                if (!(string.Compare(szExt, "jpg", StringComparison.CurrentCultureIgnoreCase) == 0 || string.Compare(szExt, "jpeg", StringComparison.CurrentCultureIgnoreCase) == 0 || string.Compare(szExt, "bmp", StringComparison.CurrentCultureIgnoreCase) == 0))
                {
                    return;
                }
                // Matches the check above, so the default branch cannot be reached after it.
                switch (szExt.ToLowerInvariant())
                {
                    case "jpg":
                    case "jpeg":
                        {
                            type = SAVE_IMG.JPEG;
                            break;
                        }
                    case "bmp":
                        {
                            type = SAVE_IMG.BMP;
                            break;
                        }
                    default:
                        {
                            type = SAVE_IMG.BMP;
                            break;
                        }
                }
                // The file is opened before the capture visual is checked, so a missing visual
                // returns with this stream still open.
                Stream stream = sfd.OpenFile();

                if (null == _CaptureImage)
                {
                    WindowManager.ShowWindow(ButtonType.OnlyOKButton, WindowType.ErrorWindow, "Failed to save image");
                    return;
                }
                // Renders the element's current appearance into a bitmap with no transform.
                WriteableBitmap wb = new WriteableBitmap(_CaptureImage, null);
                if (null != wb)
                {
                    try
                    {
                        switch (type)
                        {
                            case SAVE_IMG.JPEG:
                                {
                                    MemoryStream jpegenc;
                                    System.Byte[] sourceByteArray;
                                    // The returned stream is already rewound to the start, so
                                    // reading Length bytes copies the whole encoded JPEG.
                                    jpegenc = GetImageStream(wb);
                                    sourceByteArray = new System.Byte[jpegenc.Length];
                                    jpegenc.Read(sourceByteArray, 0, (int)jpegenc.Length);
                                    stream.Write(sourceByteArray, 0, sourceByteArray.Length);
                                    stream.Close();
                                    break;
                                }
                            case SAVE_IMG.BMP:
                                {
                                    // Builds the full bitmap file in memory, header included, then
                                    // writes it in one call.
                                    System.Byte[] tempbuff = GetBuffer(wb);
                                    stream.Write(tempbuff, 0, tempbuff.Length);
                                    stream.Close();
                                    break;
                                }
                        }
                    }
                    catch (Exception err)
                    {
                        // Encoding or write failures are only logged; the user gets no message and
                        // the stream is not closed on this path.
                        NiwDebug.WriteLine(string.Format("Exception : {0} - {1}", err.GetBaseException().StackTrace, err));
                    }
                }
            }
        }

        public void SequenceStart()
        {
            // The flag is set before the buttons are disabled, so a SetClickedTile call arriving
            // now cannot re-enable them.
            _Sequencing = true;
            AllDisable();
        }
        public void SequenceStop()
        {
            _Sequencing = false;
            // Reapplies the stored mode, then rebuilds button state from the selected tile; both
            // queue work on the Dispatcher in that order.
            SetMode(_mode);
            SetClickedTile();

            
        }

        /// <summary>
        /// 타일정보를 보고 컨트롤들의 상태를 처리한다.
        /// </summary>
        public void SetClickedTile()
        {
            // Returns without touching the buttons when no tile is selected, so they keep their
            // previous state.
            TileInfo tileinfo = TileInfos.Instance.GetSelectedTileInfo();

            if(null == tileinfo)
                return;

            if (true == _Sequencing)    // 시퀀싱 중엔 사용불가.
                return;
        
            switch (tileinfo._status)
            {
                case TILE_STATUS.CONNECTED:             //타일이 비어있지 않다.
                    this.Dispatcher.BeginInvoke(() =>   // 무조건 capture는 사용할수있다.
                    {
                        // Capture is enabled for any connected tile, whatever the mode or media
                        // state.
                        BTN_CAPTURE.IsEnabled = true;

                        BTN_CAPTURE.Foreground = _capture;

                        if (_mode == UI_MODE.POD)
                        {
                           
                            TileMediaStateChanged instance = TileMediaStateChanged.Instance();
                            // The tile is read again inside the queued callback, so it reflects
                            // the selection when the callback runs, not when it was queued.
                            tileinfo = TileInfos.Instance.GetSelectedTileInfo();
                            TileMediaState pstate = instance.GetTileMEdiaState(tileinfo._tileID);

                            // In POD mode print is disabled when TileStateType is 2 or 3 and
                            // enabled for any other value; outside POD it is always enabled.
                            if (pstate.TileStateType != 2 && pstate.TileStateType != 3)
                            {
                                // noplay 에서는 print 불가능
                                BTN_PRINT.IsEnabled = true;
                                BTN_PRINT.Foreground = _print;
                            }
                            else
                            {
                                BTN_PRINT.IsEnabled = false;
                                BTN_PRINT.Foreground = _disabled;
                            }
                        }
                        else
                        {
                            BTN_PRINT.IsEnabled = true;
                            BTN_PRINT.Foreground = _print;
                        }
                      
                       
                      
                        // 녹화가 현재 한군데만 가능하면 disable되어야 한다.
                        if (TileInfos.Instance.IsRecording() == false)
                        {
                            if (_mode == UI_MODE.POD)
                            {
                                TileMediaStateChanged instance = TileMediaStateChanged.Instance();
                                tileinfo = TileInfos.Instance.GetSelectedTileInfo();
                                TileMediaState pstate = instance.GetTileMEdiaState(tileinfo._tileID);


                                if (pstate.TileStateSpeed == 1) //  play 일때만 rec 가능.
                                {
                                    BTN_RECORD.IsEnabled = true;
                                    BTN_RECORD.Foreground = _record;
                                }
                                else
                                {
                                    BTN_RECORD.IsEnabled = false;
                                    BTN_RECORD.Foreground = _disabled;
                                }
                            }
                            else
                            {
                                BTN_RECORD.IsEnabled = true;
                                BTN_RECORD.Foreground = _record;
                            }
                        }
                        else
                        {
                            BTN_RECORD.IsEnabled = false;
                            BTN_RECORD.Foreground = _disabled;
                        }
                        

                        // Applied last so it overrides the rules above: a tile that is recording
                        // keeps its button active, which is the only way to reach RECORD_STOP.
                        if (tileinfo._recording == true)
                        {       // 녹화중이면 녹화버튼 active
                            BTN_RECORD.IsEnabled = true;
                            BTN_RECORD.Foreground = _record;
                        }
                  
                        
                        

                    }
                    );
                    break;
                case TILE_STATUS.EMPTY:
                case TILE_STATUS.CONNECTING:
                case TILE_STATUS.FAILED:
                case TILE_STATUS.DISCONNECTED:
                case TILE_STATUS.ADD_TILE_FAILED_BY_LEVEL_OVER:
                case TILE_STATUS.DISCONNECTING:
                case TILE_STATUS.ALL_TILE_RELEASE:
                // Every status other than CONNECTED disables all three buttons.
                default:
                    this.Dispatcher.BeginInvoke(() =>
                    {
                        BTN_CAPTURE.IsEnabled = false;
                        BTN_PRINT.IsEnabled = false;
                        BTN_RECORD.IsEnabled = false;

                        BTN_CAPTURE.Foreground = _disabled;
                        BTN_PRINT.Foreground = _disabled;
                        BTN_RECORD.Foreground = _disabled;

                    }
                    );
                    break;
            }
        }
        /// <summary>
        /// Counts SetRecordTime calls between text refreshes; it is updated only inside Dispatcher
        /// callbacks.
        /// </summary>
        int count = 0;
        public void SetRecordTime(UInt32 CUR_RECORDTIME)
        {
            // Both times are treated as milliseconds by the TimeSpan constructors below.
            UInt32 MAX_RECORDTIME = (UInt32)WEB_CLIENT_CC.MediaManager.AVISAVE_DEFINE.MAX_PLAYTIME;
           
            // A zero time queues a clear of the text, but the progress update below is still
            // queued as well.
            if (CUR_RECORDTIME == 0x00)
            {
                this.Dispatcher.BeginInvoke(() =>
                    {
                        TB_RECTIME.Text = string.Format("");
                    }
                );
            }
            this.Dispatcher.BeginInvoke(() =>
            {
                // Progress is the fraction of the maximum, e.g. 30000 of 60000 gives 0.5.
                double vlaue = CUR_RECORDTIME / (double)((double)MAX_RECORDTIME);
               
                PB_RECTIMEBAR.Value = vlaue;

                TimeSpan _CurTime = new TimeSpan(0,0,0,0,(int)CUR_RECORDTIME);

                TimeSpan _MaxTime = new TimeSpan(0,0,0,0,(int)MAX_RECORDTIME);

                // Post-increment compares the old value, so the text refreshes on every twelfth
                // call (when count reaches 11) and the counter then restarts at 0.
                if(count++ > 10)
                {
                    // Only minutes and seconds are shown, so whole hours are dropped, e.g. 3725000
                    // ms shows as 02:05.
                    String _format = string.Format("{0:D2}:{1:D2}/{2:D2}:{3:D2}",_CurTime.Minutes,_CurTime.Seconds,_MaxTime.Minutes,_MaxTime.Seconds);
                   
                    TB_RECTIME.Text = _format;

                    count = 0;
                }
            }
            ); 
        }

        /// <summary>
        /// Splits the bitmap into RGB planes and encodes them as JPEG, returning a stream
        /// positioned at the start.
        /// </summary>
        public static MemoryStream GetImageStream(WriteableBitmap bitmap)
        {

            // ExStart:ReadingRasterInformation
            byte[][,] ToRGB = ReadRasterInformation(bitmap);
            // ExEnd:ReadingRasterInformation

            // ExStart:EncodeRasterInformationToStream
            return EncodeRasterInformationToStream(ToRGB, ColorSpace.RGB);
            // ExEnd:EncodeRasterInformationToStream
        }

       /// <summary>
       /// Returns three planes (red, green, blue), each indexed [x, y] with width first.
       /// </summary>
       public static byte[][,] ReadRasterInformation(WriteableBitmap bitmap)
        {

            int nWidth = bitmap.PixelWidth;
            int nHeight = bitmap.PixelHeight;

            int nComponents = 3;
            byte[][,] raster = new byte[nComponents][,];

            for (int i = 0; i < nComponents; i++)
                raster[i] = new byte[nWidth, nHeight];

            // A common operation is the need to read the raster information 
            // from the loaded WritableBitmap and create another observable color space
            // that can be encoded and returned within another MemoryStream
            // 
            for (int y = 0; y < nHeight; y++)
            {
                for (int x = 0; x < nWidth; x++)
                {
                    // Pixels are stored row by row, so pixel (x, y) is at index y * width + x.
                    int color = bitmap.Pixels[nWidth * y + x];

                    // Casting to byte keeps the low 8 bits, e.g. 0xFF336699 gives red 0x33, green
                    // 0x66 and blue 0x99; the top byte is dropped.
                    raster[0][x, y] = (byte)(color >> 16);
                    raster[1][x, y] = (byte)(color >> 8);
                    raster[2][x, y] = (byte)color;
                }
            }

            return raster;
        }

        /// <summary>
        /// The encoder's color model is always RGB, whatever colorSpace is passed.
        /// </summary>
        public static MemoryStream EncodeRasterInformationToStream(byte[][,] raster, ColorSpace colorSpace)
        {

            // Create color model for encoding based on arguments
            // 
            ColorModel colorModel = new ColorModel { colorspace = ColorSpace.RGB };

            FluxJpeg.Core.Image img = new FluxJpeg.Core.Image(colorModel, raster);

            MemoryStream memoryStream = new MemoryStream();
            // Encodes at quality 100 into the memory stream.
            JpegEncoder encoder = new JpegEncoder(img, 100, memoryStream); //100 - quality level
            encoder.Encode();
            // Rewinds so callers read the encoded bytes from the first byte.
            memoryStream.Seek(0, SeekOrigin.Begin);

            return memoryStream;
        }

        /// <summary>
        /// Returns a complete bitmap file: a 54-byte header followed by 4 bytes per pixel.
        /// </summary>
        private static byte[] GetBuffer(WriteableBitmap bitmap)
        {
            int nWidth = bitmap.PixelWidth;
            int nHeight = bitmap.PixelHeight;

            MemoryStream _stream = new MemoryStream ();

            // BMP HEADER
            _stream.WriteByte(0x42);
            _stream.WriteByte(0x4D);

            // Total file size is header plus pixel data, e.g. a 2x2 bitmap gives 4 * 4 + 54 = 70,
            // written as bytes 70, 0, 0, 0.
            long nLength = (bitmap.Pixels.Length * 4) + 54; //0x00000436;
            // Multi-byte fields are written little-endian, lowest byte first, by shifting 8 bits
            // at a time.
            _stream.WriteByte((byte)(nLength));
            _stream.WriteByte((byte)(nLength >> 8));
            _stream.WriteByte((byte)(nLength >> 16));
            _stream.WriteByte((byte)(nLength >> 24));

            _stream.WriteByte(0x00);
            _stream.WriteByte(0x00);
            _stream.WriteByte(0x00);
            _stream.WriteByte(0x00);

            _stream.WriteByte(0x36);
            _stream.WriteByte(0x00);
            _stream.WriteByte(0x00);
            _stream.WriteByte(0x00);

            _stream.WriteByte(0x28);
            _stream.WriteByte(0x00);
            _stream.WriteByte(0x00);
            _stream.WriteByte(0x00);

            // Width and height are written from the bitmap's pixel size in the same little-endian
            // order.
            _stream.WriteByte((byte)(nWidth));
            _stream.WriteByte((byte)(nWidth >> 8));
            _stream.WriteByte((byte)(nWidth >> 16));
            _stream.WriteByte((byte)(nWidth >> 24));

            _stream.WriteByte((byte)(nHeight));
            _stream.WriteByte((byte)(nHeight >> 8));
            _stream.WriteByte((byte)(nHeight >> 16));
            _stream.WriteByte((byte)(nHeight >> 24));

            _stream.WriteByte(0x01);
            _stream.WriteByte(0x00);

            _stream.WriteByte(0x20);
            _stream.WriteByte(0x00);

            _stream.WriteByte(0x00);
            _stream.WriteByte(0x00);
            _stream.WriteByte(0x00);
            _stream.WriteByte(0x00);

            _stream.WriteByte(0x00);
            _stream.WriteByte(0x00);
            _stream.WriteByte(0x00);
            _stream.WriteByte(0x00);

            _stream.WriteByte(0x00);
            _stream.WriteByte(0x00);
            _stream.WriteByte(0x00);
            _stream.WriteByte(0x00);

            _stream.WriteByte(0x00);
            _stream.WriteByte(0x00);
            _stream.WriteByte(0x00);
            _stream.WriteByte(0x00);

            _stream.WriteByte(0x00);
            _stream.WriteByte(0x00);
            _stream.WriteByte(0x00);
            _stream.WriteByte(0x00);

            _stream.WriteByte(0x00);
            _stream.WriteByte(0x00);
            _stream.WriteByte(0x00);
            _stream.WriteByte(0x00);


            
            // Rows are written from the last one up to the first, so the bottom of the image comes
            // first in the file.
            for (int y = nHeight - 1; y >= 0; y--)
            {
                for (int x = 0; x < nWidth; x++)
                {
                    int color = bitmap.Pixels[nWidth * y + x];
                    // Each pixel is written as its low byte, then the next two bytes, then a zero
                    // byte, i.e. blue, green, red and a zero pad for the packed integer color.
                    _stream.WriteByte((byte)(color & 0xff));
                    _stream.WriteByte((byte)((color >> 8) & 0xff));
                    _stream.WriteByte((byte)((color >> 16) & 0xff));
                    _stream.WriteByte(0x00);
                }
            }
                     

            // Returns a copy of the whole buffer, independent of the stream's position.
            return _stream.ToArray();
        }

        public void Disconnect()
        {
            _IsConnect = false;
            // Disconnecting also disables all buttons; Connect only sets the flag and enables
            // nothing.
            AllDisable();
        }

        public void Connect()
        {
            _IsConnect = true;
        }
        private void AllDisable()
        {
            // Queued to the UI thread so it is safe to call from any thread; the buttons change
            // only when the callback runs.
            this.Dispatcher.BeginInvoke(() =>
                {

                    BTN_CAPTURE.IsEnabled = false;
                    BTN_PRINT.IsEnabled = false;
                    BTN_RECORD.IsEnabled = false;

                    BTN_CAPTURE.Foreground = _disabled;
                    BTN_PRINT.Foreground = _disabled;
                    BTN_RECORD.Foreground = _disabled;
                }
            );
        }
    }
}
