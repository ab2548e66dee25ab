/*
 * Lays out MediaPlayerCtl video tiles in the WP_TILECONTAINER grid canvas. It switches between 1,
 * 4 or 9 tile splits and a single enlarged view of one tile, and routes outside status calls to
 * tiles by their tile ID. SetDivision either rebuilds the tiles or, in PLAYBACK, only hides, shows
 * and resizes the existing ones. Tile events come back up through cmdExecute, TimeDisplay and
 * TileMove. The layout state kept across calls is _mode, _divisionmode, IsOneCHMode and saved
 * RenderTransform values, which put an enlarged tile back in its cell. Per-tile selection, volume,
 * mute and display position live in the TileInfos.Instance singleton, keyed by the 1-based tile
 * ID. Most UI work is queued with Dispatcher.BeginInvoke, so it runs after the calling method has
 * returned.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Media;
using WEB_CLIENT_CC.GTileContainer;

using WEB_CLIENT_CC.Structs;
using System.Windows;
using WEB_CLIENT_CC.MediaPlayer;
using WEB_CLIENT_CC_GridCanvas;
using WEB_CLIENT_CC_GridCanvas.Helper;
using System.Windows.Input;
using WEB_CLIENT_CC.SearchControls;
using DataMan.Diagnostics;
using DataMan.Enumerations;

/*
 * Live UI 타일(화면 분할) 컨테이너 컨트롤
 * 
 * 핵심기술 클래스 : GridCanvas 클래스, TileInfos 클래스, MediaPlayerCtl 클래스
 * 
 * 분할화면
 * 
 * 싱글 보기
 */

namespace WEB_CLIENT_CC_UI
{
    public partial class TILECONTAINERControl : UserControl
    {
        #region [ Event Functions ]

        /// <summary>
        /// Raised with a CONTAINNER_CMD, the tile ID, and either the tile's camera ID or the tile
        /// command's argument. It carries clicks, zoom and PTZ commands, and single-view enter and
        /// exit notices in VIEW mode.
        /// </summary>
        public event cmdExcuted cmdExecute;                                         // 화면 분할 및 싱글 조작 이벤트

        /// <summary>
        /// Relays each tile's TileTimeDisplay, adding the ID of the tile that reported the time.
        /// </summary>
        public event TimeDisplayed TimeDisplay;                                     // 타일에서 시간이 갱신된 이벤트

        /// <summary>
        /// Raised after WP_TILECONTAINER reports a tile move and every TileInfo._showtileID has
        /// been synced with the new positions.
        /// </summary>
        public event TileMoved TileMove;                                            // 타일의 위치 이동을 통지하기 위한 이벤트

        #endregion

        #region [ Property ]

        /// <summary>
        /// Set only by SetMode. It picks the fixed control size, decides whether SetDivision
        /// rebuilds or only toggles tiles, and gates the IsOneCHMode notifications.
        /// </summary>
        private UI_MODE _mode;
        /// <summary>
        /// Kept so tiles created later by SetDivision get the same time mode that SetLiveTime gave
        /// to the existing ones.
        /// </summary>
        private TIME_MODE _timemode;
        /// <summary>
        /// Last division passed to SetDivision. A double click is ignored when this is ONE in
        /// PLAYBACK, and area-zoom handling checks it.
        /// </summary>
        private DIVISION_MODE _divisionmode;

        // 허상뷰 재생모드 설정
        private bool _IsOneCHMode = false;
        /// <summary>
        /// True while one tile fills the control and the others are collapsed. The setter notifies
        /// subscribers only in VIEW mode. It does so on every assignment, even an unchanged one, so
        /// each non-playback SetDivision sends ZOOM_OUT_VIRTUALVIEW.
        /// </summary>
        public bool IsOneCHMode
        {
            get { return this._IsOneCHMode; }
            private set                             // 허상뷰 모드 외부에서 설정 불가
            {
                this._IsOneCHMode = value;
                // Outside VIEW mode only the flag changes and no command is raised.
                if (this._mode == UI_MODE.VIEW)
                {
                    if (this.IsOneCHMode)           // 허상뷰 모드 시작
                        if (this.cmdExecute != null)
                            this.cmdExecute(this, CONTAINNER_CMD.ZOOM_IN_VIRTUALVIEW, 0, 0);
                        else
                            ;
                    else  // 허상뷰 모드 종료
                        if (this.cmdExecute != null)
                            this.cmdExecute(this, CONTAINNER_CMD.ZOOM_OUT_VIRTUALVIEW, 0, 0);
                        else
                            ;
                }
                else { }
            }
        }        // 허상뷰 재생모드 설정

        /// <summary>
        /// Records whether Connect or Disconnect was called last; the flag changes at once, while
        /// IsEnabled follows later on the dispatcher.
        /// </summary>
        bool _IsConnect = false;

        // 타일 이동, 크기 변환 
        // 정상모드 상태에서 맨 마지막 Transform 저장하고 불러오기- SetDivision
        Transform _Transform_pre_division = null;

        // 정상모드 상태에서 허상모드 상태로 변경할때 맨 마지막 Transform 저장하기 - mediaCtl_TileDoubleClick
        Transform _Transform_pre_doubleclick = null;

        /// <summary>
        /// Captured from tile 1 right after AddElement places it. Both single-view paths move the
        /// enlarged tile onto this transform, so it takes the first cell's position.
        /// </summary>
        Transform _Transform_firsttile = null;                          // 첫 생성된 타일의 Transform - SetDivision

        /// <summary>
        /// Columns times rows from the last SetTile or SetTile2 call, for example 3 by 3 gives 9.
        /// </summary>
        private int ConstantsCount;
        /// <summary>
        /// Column and row counts kept for PLAYBACK: SetDivision divides the canvas by them to size
        /// a tile coming back from single view.
        /// </summary>
        private int MediaTileColumn;
        private int MediaTileRow;

        private List<Int32> OriginalIndexTileIdList = new List<Int32>();   // 최초 생성된 타일들의 Index

        #endregion

        #region [ Event Handler ]

        /// <summary>
        /// The size handler must be attached before the first layout, so later changes to Width and
        /// Height, such as those made by SetMode, resize the tiles.
        /// </summary>
        public TILECONTAINERControl()
        {
            InitializeComponent();

            this.SizeChanged += this.TILECONTAINERControl_SizeChanged;
            this.WP_TILECONTAINER.TileMove += this.WP_TILECONTAINER_TileMove;           // 타일의 위치 변화가 발생하면 외부에 이벤트를 알린다.

            // Starts with a 2x2 layout. If this takes the rebuild path, the four tiles exist only
            // after the dispatcher runs the block that SetDivision queues.
            this.SetDivision(DIVISION_MODE.TWO_BY_TWO);

        }

        /// <summary>
        /// The grid canvas reorders tiles visually while each tile keeps its fixed _tileID. This
        /// handler copies each tile's new showTileID into its TileInfo, then notifies subscribers.
        /// </summary>
        private void WP_TILECONTAINER_TileMove(object sender)
        {
            foreach (MediaPlayerCtl mediaCtl in this.WP_TILECONTAINER.Children)
            {
                TileInfo info = TileInfos.Instance.GetTileInfoToTileID(mediaCtl._tileID);

                // Only tiles whose display slot actually changed are written. For example,
                // dragging tile 1 into the third cell sets its TileInfo._showtileID from 1 to 3.
                if (info._showtileID != mediaCtl.showTileID)                    // 타일의 표시 위치가 바뀌었으면 갱신한다.
                {
                    info._showtileID = mediaCtl.showTileID;

                    // 화면분할 상태에서 타일 이동이 발생되고 현재 타일이 선택되어 있으면(Clicked) 해당 Transform 저장
                    if (!this.IsOneCHMode && mediaCtl._isClicked)
                    {
                        // A selected tile moved in split view saves its new transform.
                        // SetDivision's PLAYBACK return path reapplies _Transform_pre_division, so
                        // the tile goes back to the cell it was dragged to, not its original one.
                        _Transform_pre_division = mediaCtl.RenderTransform;
                        _Transform_pre_doubleclick = mediaCtl.RenderTransform;
                    }
                    else { }
                }
                else { }
            }

            // 타일들이 이동하면 타일이동을 알린다.
            if (this.TileMove != null)
                this.TileMove(this);
            else
                ;
        }

        /// <summary>
        /// Keeps the grid canvas the same size as the control, then resizes the tiles to match.
        /// </summary>
        private void TILECONTAINERControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.WP_TILECONTAINER.Width = this.Width;
            this.WP_TILECONTAINER.Height = this.Height;

            foreach (MediaPlayerCtl mediaCtl in this.WP_TILECONTAINER.Children)
            {
                // In single view only the visible, enlarged tile is stretched; the collapsed tiles
                // keep their split sizes until single view ends.
                if (this.IsOneCHMode)
                {
                    if (mediaCtl.Visibility == Visibility.Visible)              // 허상뷰는 현재 선택된 타일만 적용
                    {
                        mediaCtl.Width = this.WP_TILECONTAINER.Width;
                        mediaCtl.Height = this.WP_TILECONTAINER.Height;
                    }
                    else { }
                }
                else
                {
                    #region コントロールTILECONTAINERControlサイズ更新

                    // 타일모드가 변했다면 타일의 크기를 변경해준다. 
                    switch (this.WP_TILECONTAINER.Children.Count)
                    {
                        case 1: // 1 분할
                            mediaCtl.Width = this.WP_TILECONTAINER.Width;
                            mediaCtl.Height = this.WP_TILECONTAINER.Height;
                            break;

                        // Tile size comes from the number of children. For example, a 730x677
                        // control with four tiles gives 365x338.5 tiles. Child counts other than
                        // 1, 4 or 9 leave tile sizes unchanged.
                        case 4: // 4 분할
                            mediaCtl.Width = this.WP_TILECONTAINER.Width / 2;
                            mediaCtl.Height = this.WP_TILECONTAINER.Height / 2;
                            break;

                        case 9:  // 9 분할
                            mediaCtl.Width = this.WP_TILECONTAINER.Width / 3;
                            mediaCtl.Height = this.WP_TILECONTAINER.Height / 3;
                            break;

                        default:
                            break;
                    }
                    // Called once per tile inside the loop, so a 9-tile layout queues nine canvas
                    // refreshes.
                    this.AllTileRefresh();

                    #endregion
                }
            }
        }

        #endregion

        #region [ Function - Extrenal Interface ]

        // 외부에서 TILECONTAINER의 모드를 설정하는 인터페이스 함수 구현 : _mode 변수 설정
        public void SetMode(UI_MODE mode)             
        {
            // The mode is stored before anything is queued, so code that runs later, including the
            // double-click call below, already sees the new mode.
            this._mode = mode;                          // 모드변경 저장

            // The queued block reads _mode when it runs rather than capturing the argument. If
            // SetMode is called twice before the dispatcher gets to it, both blocks apply the
            // latest mode.
            this.Dispatcher.BeginInvoke(() => 
            {
                switch (this._mode)
                {
                    // Setting a fixed Width and Height raises SizeChanged, which then resizes the
                    // canvas and the tiles to fit.
                    case UI_MODE.VIEW:
                        this.Visibility = System.Windows.Visibility.Visible;
                        this.Width = 730;   // 실시간 보기 Width
                        this.Height = 677;  // 실시간 보기 Height
                        this.WP_TILECONTAINER.IsEditing = true;   // Playable Frame interface가 될 수 있도록 설정한다.
                        break;

                    case UI_MODE.PLAYBACK:
                        this.Visibility = System.Windows.Visibility.Visible;
                        this.Width = 730;   // 제어컨트롤이 있는 기본화면 Width
                        this.Height = 465;  // 제어컨트롤이 있는 기본화면 Height
                        this.WP_TILECONTAINER.IsEditing = true;   // Playable Frame interface가 될 수 있도록 설정한다.
                        break;

                    case UI_MODE.SEARCH:
                        this.Visibility = System.Windows.Visibility.Visible;
                        this.Width = 320;   // 검색결과 조각 Width
                        this.Height = 240;  // 검색결과 조각 Height
                        this.WP_TILECONTAINER.IsEditing = false;  // Playable Frame interface에서 제외한다.
                        break;
                    // NONE only excludes the canvas from editing; visibility and size stay as they
                    // were.
                    case UI_MODE.NONE:      // 정보 없음 모드
                       this.WP_TILECONTAINER.IsEditing = false;  // Playable Frame interface에서 제외한다.
                        break;
                }

                // Each tile gets the same mode, and tiles created later by SetDivision receive it
                // at creation time.
                foreach (MediaPlayerCtl mediaCtl in this.WP_TILECONTAINER.Children)
                    mediaCtl.SetMode(this._mode);   // 각 타일에도 모드를 반영한다.

            });

            // 바로 허상뷰 모드 진입
            if (this.IsOneCHMode)
                this.mediaCtl_TileDoubleClick(this.WP_TILECONTAINER.Children[0]);
            else { }
        }

        // 타일 수 설정
        public void SetTile(int ResizePanelColumn, int ResizePanelRows)
        {
            // SetDivision calls this while rebuilding and then reads WP_TILECONTAINER.MediaSize
            // for each new tile's size, so this call must come before tiles are created.
            CommonConstants Test = new CommonConstants();

            Test.Column = ResizePanelColumn;
            Test.Rows = ResizePanelRows;

            // 검색에서도 사용
            MediaTileColumn = ResizePanelColumn;
            MediaTileRow = ResizePanelRows;

            // For example, (2, 2) gives a count of 4; zero or negative counts are passed on
            // unchecked.
            Test.Count = Test.Column * Test.Rows;

            // 전체 타일의 개수 갱신
            ConstantsCount = Test.Count;

            // Uses the canvas's current size, so the canvas should already match the control,
            // which the SizeChanged handler keeps true.
            this.WP_TILECONTAINER.Initialize(Test.Column, Test.Rows, this.WP_TILECONTAINER.Width, this.WP_TILECONTAINER.Height);
        }

        // 타일 수 설정
        public void SetTile2(int ResizePanelColumn, int ResizePanelRows)
        {
            // Same bookkeeping as SetTile, but initializes the canvas through Initialize2.
            CommonConstants Test = new CommonConstants();

            Test.Column = ResizePanelColumn;
            Test.Rows = ResizePanelRows;

            // 검색에서도 사용
            MediaTileColumn = ResizePanelColumn;
            MediaTileRow = ResizePanelRows;

            Test.Count = Test.Column * Test.Rows;

            // 전체 타일의 개수 갱신
            ConstantsCount = Test.Count;

            this.WP_TILECONTAINER.Initialize2(Test.Column, Test.Rows, this.WP_TILECONTAINER.Width, this.WP_TILECONTAINER.Height);
        }

        /// <summary>
        /// 분할 모드 설정 : 타일 재생모드
        /// </summary>
        /// <param name="mode"></param>
        public void SetDivision(DIVISION_MODE mode)
        {
            // 재생 모드일 때는 타일을 다시 만들지 않고 허상뷰/분할화면만 전환한다.
            if (this._mode == UI_MODE.PLAYBACK)
            {
                // In PLAYBACK the tiles and their streams are kept, and only visibility, size and
                // transform change. The method returns before the rebuild path below.
                this._divisionmode = mode;      // 모드 변경

                foreach (MediaPlayerCtl mediaCtl in this.WP_TILECONTAINER.Children)
                {
                    // ONE enlarges the selected tile. Every unselected tile is deleted from view,
                    // collapsed and told it is hidden.
                    if (mode == DIVISION_MODE.ONE)
                    {
                        if (mediaCtl._isClicked == false)   // 선택된 클릭 타일이 아닌 경우에
                        {
                            mediaCtl.TileDelete();
                            mediaCtl.Visibility = Visibility.Collapsed;

                            mediaCtl.SetOneCHMode(true);    // 자바스크립트 UI 쪽에 허상뷰 모드 설정
                        }
                        else   // 선택된 클릭 타일인 경우에
                        {
                            // IsOneCHMode is set inside this loop, so this check sees false only
                            // while the first child is processed. For a selected tile later in the
                            // list, the transform saved earlier by SetClickedTile or a tile move
                            // is kept.
                            if (IsOneCHMode == false)     // 화면 분활 상태에서 허상뷰로 변경할때
                            {
                                // 분할화면 사이즈 저장
                                _Transform_pre_division = mediaCtl.RenderTransform;
                            }
                            else { }

                            // Sized to the whole control rather than the canvas; the two match
                            // once SizeChanged has run.
                            mediaCtl.Width = this.Width;
                            mediaCtl.Height = this.Height;
                            mediaCtl.RenderTransform = this._Transform_firsttile; // 첫 타일의 Transform 으로 이동시키고
                            mediaCtl.SetOneCHMode(false);   // 자바스크립트 UI 쪽에 일반 화면 설정
                        }
                        // Repeated for every child; in PLAYBACK this assignment raises no command,
                        // because the setter notifies only in VIEW mode.
                        this.IsOneCHMode = true;
                        this.WP_TILECONTAINER.IsEditing = false;   // Playable Frame interface 아님을 설정한다.
                    }
                    else
                    {
                        // Any division other than ONE makes every tile visible again, but only the
                        // selected tile is resized and moved.
                        mediaCtl.Visibility = Visibility.Visible;

                        if (mediaCtl._isClicked)        // 선택된 클릭 타일은 분할화면 위치로 되돌린다.
                        {
                            // The tile returns to one grid cell of the current column and row
                            // count.
                            mediaCtl.Width = this.WP_TILECONTAINER.Width / this.MediaTileColumn;
                            mediaCtl.Height = this.WP_TILECONTAINER.Height / this.MediaTileRow;
                            // For example, a 730x465 canvas split 2 by 2 gives the restored tile
                            // 365x232.5, placed at the transform saved when it was enlarged.
                            mediaCtl.RenderTransform = this._Transform_pre_division;
                            mediaCtl.SetOneCHMode(false);
                        }
                        else { }

                        this.IsOneCHMode = false;
                        this.WP_TILECONTAINER.IsEditing = true;   // Playable Frame interface가 될 수 있도록 설정한다.
                    }
                }
                return;
            }

            // Leaves single view before rebuilding. In VIEW mode this sends ZOOM_OUT_VIRTUALVIEW
            // even if single view was not active.
            this.IsOneCHMode = false;

            // Captured by the queued lambda and set inside it. Any DIVISION_MODE other than the
            // three listed keeps it at 0, so the container is emptied and no tiles are created.
            int TILE_COUNT = 0; 

            this._divisionmode = mode;      // 모드 변경

            this.Dispatcher.BeginInvoke(() =>
            {
                // ONE does not touch IsEditing, so the canvas keeps whatever editing state it had
                // before.
                switch (mode)
                {
                    case DIVISION_MODE.ONE:
                        TILE_COUNT = 1; // 실제 실행되는 타일 개수
                        this.SetTile(1, 1);
                        break;
                    case DIVISION_MODE.TWO_BY_TWO:
                        TILE_COUNT = 4;
                        this.SetTile(2, 2);
                        this.WP_TILECONTAINER.IsEditing = true;   // Playable Frame interface가 될 수 있도록 설정한다.
                        break;

                    case DIVISION_MODE.THREE_BY_THREE:
                        TILE_COUNT = 9;
                        this.SetTile(3, 3);
                        this.WP_TILECONTAINER.IsEditing = true;   // Playable Frame interface가 될 수 있도록 설정한다.
                        break;

                }

                #region コントロールスプリットモード変更による再コントロール生成

                // 컨테이너 내용물 지우기
                foreach (MediaPlayerCtl mediaCtl in this.WP_TILECONTAINER.Children)
                {
                    // Each old tile's live stream is stopped and its media cleared before the
                    // child list is emptied, so no stream keeps playing in a removed tile.
                    mediaCtl.StopLive();
                    mediaCtl.MediaClear();                          // 미디어 정지
                }

                this.WP_TILECONTAINER.Children.Clear();

                // Tile IDs run from 1 to TILE_COUNT in the order tiles are added. StartLive and
                // SetMute rely on child position N holding tile ID N.
                for (int Count = 1; Count <= TILE_COUNT; Count++)
                {
                    #region 타일정보 및 위치 기초설정

                    // 전체 타일리스트에서 타일을 얻어오고
                    TileInfo tileInfo = TileInfos.Instance.GetTileInfoToTileID(Count);
                    // Resets the display slot to the tile ID, so a fresh layout forgets earlier
                    // drags.
                    tileInfo._showtileID = Count;       // 기본 타일 ID는 TILEID로 설정한다.
                    #endregion


                    // MediaPlayer 가 속해 있는 TILECONTAINER에 MediaPlayerControl 컨트롤을 추가하고 
                    #region 라이브제어컨트롤 기초설정
                    MediaPlayerCtl mediaCtl = new MediaPlayerCtl();
                    mediaCtl._tileID = Count;       // TileID는 컨테이너에 입력된 순서로 설정된다. 정적으로 변하지 않음.
                    // MediaSize comes from the SetTile call made at the top of this block.
                    mediaCtl.Width = this.WP_TILECONTAINER.MediaSize.X;           // 컨트롤 디스플레이 타일 폭
                    mediaCtl.Height = this.WP_TILECONTAINER.MediaSize.Y;          // 컨트롤 디스플레이 타일 높이

                    mediaCtl.Tag = "Tag " + Count.ToString();
                    mediaCtl.Name = "mediaCtl " + Count.ToString();

                    mediaCtl.TileExecute += this.mediaCtl_TileExecute;
                    mediaCtl.TileDoubleClick += this.mediaCtl_TileDoubleClick;
                    mediaCtl.TileClick += this.mediaCtl_TileClick;
                    mediaCtl.TileTimeDisplay += this.mediaCtl_TileTimeDisplay;
                    mediaCtl.AreaZoomModeChanged += this.mediaCtl_AreaZoomModeChanged;
                    // New tiles take the current UI and time modes, so a rebuild after SetMode or
                    // SetLiveTime matches the existing settings.
                    mediaCtl.SetMode(this._mode);                           // 컨트롤 디스플레이 모드
                    mediaCtl.SetLiveTime(this._timemode);                   // 컨트롤 디스플레이 시간 모드

                    #endregion

                    #region 트랜스폼-위치/크기 설정(GridCanvas.cs의 AddElement에서 구현)

                    // 비디오 서페이스를 그리드 캔버스에 등록한다.(그리드 캔버스로 변환)
                    this.WP_TILECONTAINER.AddElement(mediaCtl, Count - 1);                    // WP_TILECONTAINER에 mediaCtrl을 추가하는 역할

                    // 최초 타일 Transform 얻어오기
                    if (Count == 1) this._Transform_firsttile = mediaCtl.RenderTransform;
                    #endregion
                }

                // Shown only after all tiles have been added.
                this.WP_TILECONTAINER.Visibility = Visibility.Visible;   // 타일 모드만 다시 그려진다.
                #endregion
            });
        }

        /// <summary>
        /// 타일의 실시간 시간정보를 설정하는 함수
        /// </summary>
        private void mediaCtl_TileTimeDisplay(object sender, FrameTime time_t)
        {
            // The sender is assumed to be a MediaPlayerCtl; its fixed tile ID is attached before
            // the time is forwarded.
            MediaPlayerCtl mediaCtl = (MediaPlayerCtl)sender;

            if (this.TimeDisplay != null)
                this.TimeDisplay(this, mediaCtl._tileID, time_t);
        }

        /// <summary>
        /// 현재 선택 타일 설정하는 함수
        /// </summary>
        private void mediaCtl_TileClick(object sender)
        {
            // Only forwards the click with the tile and camera IDs. Highlighting happens later,
            // when SetClickedTile is called.
            MediaPlayerCtl mediaCtl = (MediaPlayerCtl)sender;

            if (this.cmdExecute != null)
                this.cmdExecute(this, CONTAINNER_CMD.CLICK, mediaCtl._tileID, mediaCtl._cameraID);
            else
                ;
        }

        /// <summary>
        /// 허상뷰 재생모드 설정하는 함수
        /// </summary>
        private void mediaCtl_TileDoubleClick(object sender)
        {      
            // Toggles single view. The first double click enlarges the clicked tile; the next one,
            // on whichever tile is visible, restores the split layout.
            MediaPlayerCtl mediaCtl = (MediaPlayerCtl)sender;
            bool IsAreaZoomMode = false;
            // In PLAYBACK with division ONE, SetDivision controls single view, so double clicks
            // are ignored.
            if (this._mode == UI_MODE.PLAYBACK && this._divisionmode == DIVISION_MODE.ONE) return; 
            if (IsOneCHMode == false)
            {
                #region 허상 뷰 모드 진입
               // Assigned before the tiles change, so in VIEW mode ZOOM_IN_VIRTUALVIEW goes out
               // first.
               this.IsOneCHMode = true;

                foreach (MediaPlayerCtl _mediaCtl in this.WP_TILECONTAINER.Children)
                {
                    if (mediaCtl != _mediaCtl)
                    {
                        // Hidden tiles are collapsed and also told through SetOneCHMode(true) that
                        // they are out of view.
                        _mediaCtl.Visibility = System.Windows.Visibility.Collapsed;
                        _mediaCtl.SetOneCHMode(true);    // 자바스크립트 UI 쪽에 허상뷰 모드 설정
                    }
                    else
                    {
                        #region 실제 화면 뷰 영역 설정
                        // 분할화면 모드의 Transform을 저장하고
                        _Transform_pre_doubleclick = _mediaCtl.RenderTransform;

                        // TILE 스케줄에 
                        _mediaCtl.Width = this.Width;
                        // The enlarged tile takes the control's full size and then moves onto the
                        // first tile's transform.
                        _mediaCtl.Height = this.Height;

                        _mediaCtl.RenderTransform = this._Transform_firsttile; // 첫 타일의 Transform 으로 이동시키고
                        // The tooltip names the layout a double click returns to: 4 children give
                        // "4-split Mode", 9 give "9-split Mode", and any other count gives
                        // "_Single Mode".
                        int Count = WP_TILECONTAINER.Children.Count;
                        switch (Count)
                        {
                            case 4: _mediaCtl.ChModeTooltip = "4-split Mode"; break;
                            case 9: _mediaCtl.ChModeTooltip = "9-split Mode"; break;
                            default: _mediaCtl.ChModeTooltip = "_Single Mode"; break;
                        }

                        _mediaCtl.SetOneCHMode(false);   // 자바스크립트 UI 쪽에 일반 화면 설정
                        this.WP_TILECONTAINER.IsEditing = false;   // PlayableFrame interface 아님을 설정한다.
                        #endregion
                    }
                }
                #endregion
            }

            // 허상뷰 모드가 진입된 경우에
            else
            {
                #region 허상 뷰 모드 해제
                // In VIEW mode this sends ZOOM_OUT_VIRTUALVIEW before the tiles are restored.
                IsOneCHMode = false;

                // Counts restored tiles that are still in area zoom. This count and the
                // IsAreaZoomMode flag are set together, so either one is enough for the test
                // below.
                int interval = 0;
                foreach (MediaPlayerCtl _mediaCtl in this.WP_TILECONTAINER.Children)
                {
                    #region 실제 화면 뷰 영역 설정

                    // TILE 스케줄에 
                    switch (this.WP_TILECONTAINER.Children.Count)
                    {
                        case 1: // 1 분할
                            _mediaCtl.Width = this.WP_TILECONTAINER.Width;
                            _mediaCtl.Height = this.WP_TILECONTAINER.Height;
                            break;

                        case 4: // 4 분할
                            _mediaCtl.Width = this.WP_TILECONTAINER.Width / 2;
                            _mediaCtl.Height = this.WP_TILECONTAINER.Height / 2;
                            break;

                        case 9:  // 9 분할
                            _mediaCtl.Width = this.WP_TILECONTAINER.Width / 3;
                            _mediaCtl.Height = this.WP_TILECONTAINER.Height / 3;
                            break;
                    }

                    // Every tile becomes visible with a size chosen by child count, for example
                    // 730/3 ≈ 243.3 wide in a 9-tile layout.
                    _mediaCtl.Visibility = System.Windows.Visibility.Visible;
                    _mediaCtl.ChModeTooltip = "Single Mode";
                    _mediaCtl.SetOneCHMode(false);
                    // A tile left in area zoom must keep canvas editing off, so those tiles are
                    // noted here.
                    if (_mediaCtl.IsAreaZoomMode())
                    {
                        IsAreaZoomMode = true;
                        interval++;
                    }
                    #endregion
                }

                #region  영역줌 모드 판단
                // Editing is turned back on only if no tile is in area zoom. The 100 ms sleep runs
                // on the dispatcher thread, so the UI pauses for that time.
                this.Dispatcher.BeginInvoke(() =>
                    {
                        Thread.Sleep(100);
                        if ((IsAreaZoomMode == false) && (interval == 0))
                        {
                            this.WP_TILECONTAINER.IsEditing = true;
                        }
                        else
                        {
                            this.WP_TILECONTAINER.IsEditing = false;
                        }
                    });
                // Queued after the editing block above, so the canvas refresh runs after the
                // editing decision.
                this.AllTileRefresh();
                #endregion
                #endregion
            }
        }

        /// <summary>
        /// MediaPlayerControl을 통해 전달되는 입력 및 모드 변경에 따른 제어 컨트롤을 호출한다.
        /// </summary>
        private void mediaCtl_TileExecute(object sender, TILE_CMD cmd, object arg)
        {
            // Turns a tile command into a container command carrying this tile's fixed ID.
            MediaPlayerCtl mediaCtl = (MediaPlayerCtl)sender;

            int tpk = mediaCtl._tileID;        // 키값
            int cpk = mediaCtl._cameraID;      // 연결된 카메라 ID

            // Zoom in and out send the camera ID as the last argument. The other cases send the
            // tile's own argument, and any unlisted TILE_CMD is dropped.
            switch (cmd)
            {
                case TILE_CMD.PTZ_ZOOM_IN: // 광각/소각 줌 조작 
                    if (this.cmdExecute != null)
                        this.cmdExecute(this, CONTAINNER_CMD.ZOOM_IN, tpk, cpk);
                    break;

                case TILE_CMD.PTZ_ZOOM_OUT: // 광각/소각 줌 조작 
                    if (this.cmdExecute != null)
                        this.cmdExecute(this, CONTAINNER_CMD.ZOOM_OUT, tpk, cpk);
                    break;

                case TILE_CMD.PTZ_SPEED: // PTZ 속도 
                    if (this.cmdExecute != null)
                        this.cmdExecute(this, CONTAINNER_CMD.PTZ_SPEED, tpk, arg);
                    break;

                case TILE_CMD.LD_TYPE:
                    if (this.cmdExecute != null)
                        this.cmdExecute(this, CONTAINNER_CMD.LD_TYPE, tpk, arg);
                    break;

                case TILE_CMD.AREA_CLICK: // 영역 지정 줌 조작
                    if (this.cmdExecute != null)
                        this.cmdExecute(this, CONTAINNER_CMD.AREA_CLICK, tpk, arg);
                    break;

                case TILE_CMD.VZ_PTZ: // VZ PTZ 조작
                    if (this.cmdExecute != null)
                        this.cmdExecute(this, CONTAINNER_CMD.VZ_PTZ, tpk, arg);
                    break;
            }
        }

        /// <summary>
        /// 미디어에 타일을 할당한다. ( 타일의 id, 해당 타일에 저장할 미디어 id, codec - 타일 id 순서)
        /// </summary>
        public void StartLive(int tileID, int cameraID, int codectype, int width, int height)
        {
            // Runs later on the dispatcher and picks the tile by its position in the child list,
            // not by _tileID. With tiles added in ID order, position N holds ID N.
            this.Dispatcher.BeginInvoke(() =>
            {
                int TID = 1;

                foreach (MediaPlayerCtl mediactl in this.WP_TILECONTAINER.Children)
                {
                    // A tileID of zero, a negative one, or one above the child count matches no
                    // position, so nothing starts.
                    if (TID == tileID)
                    {
                        mediactl.StartLiveVideo(cameraID, codectype, width, height);
                        break;
                    }

                    TID++;
                }
            });
        }

        /// <summary>
        /// 라이브 미디어 스트림을 종료한다.
        /// </summary>
        public void StopLive(int tileID)
        {
            // Unlike StartLive, the tile is found by _tileID. Only the first match is closed, and
            // a missing ID does nothing.
            this.Dispatcher.BeginInvoke(() =>
            {
                foreach (MediaPlayerCtl mediactl in this.WP_TILECONTAINER.Children)
                {
                    if (mediactl._tileID == tileID)
                    {

                        mediactl.MediaClose();
                        break;
                    }
                }
            });
        }

        /// <summary>
        /// 미디어 연결 실패를 재생모드에 표시하기 위해 호출하는 함수
        /// </summary>
        public void MediaFailed(int tileID, bool isPrintMsg = true, Description des = Description.DEFAULT)
        {
            // The message flag and description are passed to the matching tile unchanged; their
            // defaults apply when callers leave them out.
            this.Dispatcher.BeginInvoke(() =>
            {
                foreach (MediaPlayerCtl mediactl in this.WP_TILECONTAINER.Children)
                {
                    if (mediactl._tileID == tileID)
                    {
                        mediactl.MediaFailed(isPrintMsg, des);
                        break;
                    }
                }
            });
        }

        /// <summary>
        /// 실시간 연결시간 POSIX UTC(로컬)/공통 UTC 모드를 설정한다.
        /// </summary>
        public void SetLiveTime(TIME_MODE mode)
        {
            // Stored for tiles created later and applied to the existing ones right away, without
            // going through the dispatcher.
            this._timemode = mode;
            foreach (MediaPlayerCtl mediactl in this.WP_TILECONTAINER.Children)
                mediactl.SetLiveTime(mode);
        }

        /// <summary>
        /// 현재 선택 타일(마우스, 카메라 탭, 미디어 플레이어 조작으로 선택된)을 재생모드에 표시하기 위해 호출하는 함수
        /// </summary>
        public void SetClickedTile()
        {
            // 현재 타일리스트에서 선택된 TILE 정보를 얻어낸다.
            TileInfo tileinfo = TileInfos.Instance.GetSelectedTileInfo();

            // With no selected tile in TileInfos, no tile's selection or volume changes.
            if (tileinfo == null) return;

            // Read before queuing so the lambda uses the selection as it was at call time.
            int clicktileID = tileinfo._tileID;

            this.Dispatcher.BeginInvoke(() =>
            {
                foreach (MediaPlayerCtl mediactl in this.WP_TILECONTAINER.Children)
                {
                    if (mediactl._tileID == clicktileID)
                    {
                        // In split view the selected tile's cell transform is saved, so a later
                        // return from PLAYBACK single view places it back in that cell.
                        if (IsOneCHMode == false)
                        {
                            _Transform_pre_division = mediactl.RenderTransform;
                            _Transform_pre_doubleclick = mediactl.RenderTransform;      // 더블 클릭 상태에서 선택 타일 변경시 허상뷰 모드를 지원하려면 필요한 기능 추가
                        }
                        else { }

                        // Only the selected tile gets its stored volume.
                        mediactl.SelectTile(true);
                        mediactl.SetVolume(tileinfo._volume);
                    }
                    else
                    {
                        // Every other tile is deselected and set to volume 0, so only one tile is
                        // audible.
                        mediactl.SelectTile(false);
                        mediactl.SetVolume(0);
                    }
                }
            });
        }

        /// <summary>
        /// 마우스 위치에서 타일 ID를 찾아 반환한다.
        /// </summary>
        public int GetTileIndex(MouseButtonEventArgs e)
        {
            // Returns the 1-based tile ID under the mouse, or 0 when no tile contains the point.
            double x = 0.0;
            double y = 0.0;

            bool isFind = false;
            foreach (MediaPlayerCtl mediactl in this.WP_TILECONTAINER.Children)
            {
                // A tile exactly the canvas size means one tile fills the view. Only that tile is
                // tested, and a miss returns 0 without checking the others.
                if (mediactl.Width == WP_TILECONTAINER.Width && mediactl.Height == WP_TILECONTAINER.Height)
                {
                    isFind = true;
                    x = e.GetPosition(mediactl).X;
                    y = e.GetPosition(mediactl).Y;

                    if (x <= mediactl.Width && y <= mediactl.Height && x >= 0.0 && y >= 0.0)
                    {
                        return mediactl._tileID;
                    }
                    // Reached when the full-size tile does not contain the point.
                    return 0;
                }
            }

            // In split view each tile is tested in child order against its own local bounds. For
            // example, with 365x338.5 tiles, a point 35 px into the top-right tile returns that
            // tile's ID.
            if (false == isFind)
            {
                foreach (MediaPlayerCtl tmp in this.WP_TILECONTAINER.Children)
                {
                    x = e.GetPosition(tmp).X;
                    y = e.GetPosition(tmp).Y;

                    if (x <= tmp.Width && y <= tmp.Height && x >= 0.0 && y >= 0.0)
                    {
                        return tmp._tileID;
                    }
                }
                return 0;
            }
            return 0;
        }

        /// <summary>
        /// 권한을 변경한다.
        /// </summary>
        public void ChangeGroupAuth(List<UInt32> authList)
        {
            List<UIElement> list = this.WP_TILECONTAINER.Children.Where(mediaPlayer => !authList.Contains((UInt32)((MediaPlayerCtl)mediaPlayer)._cameraID)).ToList();
        }

        /// <summary>
        /// 카메라의 UID를 알려준다.
        /// </summary>
        public UInt32 GetCameraUID(int tileIndex)
        {
            // Here tileIndex is a zero-based child position, not the 1-based tile ID that
            // GetTileIndex returns. Indexes at or beyond the child count return 0.
            if (tileIndex < this.WP_TILECONTAINER.Children.Count)
            {
                return (UInt32)((MediaPlayerCtl)this.WP_TILECONTAINER.Children[tileIndex])._cameraID;
            }
            else
                return 0;
        }

        /// <summary>
        /// Returns the tile ID of the first tile showing this camera, or 0 if no tile shows it.
        /// </summary>
        public int GetTileIndex(UInt32 uid)
        {
            foreach (MediaPlayerCtl mediactl in this.WP_TILECONTAINER.Children)
            {
                if (mediactl._cameraID == uid)
                    return mediactl._tileID;
            }
            return 0;
        }

        /// <summary>
        /// Hit test for a drag. It uses the drag decorator's mouse offset, the same value for every
        /// tile, and returns the first tile in child order whose width and height contain it, or 0.
        /// </summary>
        public int GetTileIndex(ItemDragEventArgs e)
        {
            double x = 0.0;
            double y = 0.0;

            foreach (MediaPlayerCtl mediactl in this.WP_TILECONTAINER.Children)
            {
                x = e.DragDecoratorContentMouseOffset.X;
                y = e.DragDecoratorContentMouseOffset.Y;

                if (x <= mediactl.Width && y <= mediactl.Height && x >= 0.0 && y >= 0.0)
                {
                    return mediactl._tileID;
                }
            }
            return 0;
        }

        #endregion

        #region [ Function - External Interface-2-2 ]

        /// <summary>
        /// 현재 선택된 Selected tile을 반환하는 함수 ( 외부인터페이스 2-2)
        /// </summary>
        public System.Windows.UIElement GetSnapshot()
        {
            // Returns the first selected tile's snapshot, or null when no tile is selected.
            foreach (MediaPlayerCtl mediactl in this.WP_TILECONTAINER.Children)
            {
                if (mediactl._isClicked)
                    return mediactl.GetSnapshot();
            }

            return null;
        }

        /// <summary>
        /// Same lookup as GetSnapshot, but asks the tile for its print snapshot.
        /// </summary>
        public System.Windows.UIElement GetPrintSnapshot()
        {
            foreach (MediaPlayerCtl mediactl in this.WP_TILECONTAINER.Children)
            {
                if (mediactl._isClicked)
                    return mediactl.GetPrintSnapshot();
            }

            return null;
        }

        #endregion

        #region - Function - External Interface

        public void SequenceStart()
        {
            // Turns off hit testing for the whole control, so tile clicks, double clicks and drags
            // do nothing until SequenceStop.
            this.IsHitTestVisible = false;
        }

        public void SequenceStop()
        {
            this.IsHitTestVisible = true;
        }

        public void SetCameraStatus()
        {
            // Copies each tile's TileInfo state (ID, click, recording, status) onto the matching
            // tile.
            foreach (MediaPlayerCtl mediactl in this.WP_TILECONTAINER.Children)
            {
                // 1번 ~ 9번 tile의 정보를 가져온다.
                TileInfo tileinfo = TileInfos.Instance.GetTileInfoToTileID(mediactl._tileID);

                // A tile with no TileInfo entry is shown as ID 0, not clicked, not recording, with
                // status OK.
                if (tileinfo != null)
                {
                    mediactl.SetTIleActivate(
                                        tileinfo._tileID,
                                        tileinfo._click,
                                        tileinfo._recording,
                                        tileinfo._status);
                }
                else
                    mediactl.SetTIleActivate(
                                        0,
                                        false,
                                        false,
                                        TILE_STATUS.OK);
            }
        }

        public void SetVolume()
        {
            // Sets only the selected tile's volume and leaves the others alone; SetClickedTile is
            // the method that silences the rest. Runs synchronously.
            TileInfo tileinfo = TileInfos.Instance.GetSelectedTileInfo();
            // Nothing changes if no tile is selected.
            if (tileinfo == null) return;
            int tileid = tileinfo._tileID;

            foreach (MediaPlayerCtl mediactl in this.WP_TILECONTAINER.Children)
            {
                if (mediactl._tileID == tileid)
                {
                    mediactl.SetVolume(tileinfo._volume);
                    break;
                }
            }
        }

        public void SetMute()
        {
            // Nothing changes when no tile is selected.
            TileInfo tileinfo = TileInfos.Instance.GetSelectedTileInfo();
            if (tileinfo == null) return;
            int tileid = tileinfo._tileID;

            // The tile is picked by child index tileid - 1, which holds the matching tile only
            // while children stay in the ID order that SetDivision creates.
            if (tileinfo._isMute == true)
                ((MediaPlayerCtl)this.WP_TILECONTAINER.Children[tileid - 1]).SetMute();
            else
                ((MediaPlayerCtl)this.WP_TILECONTAINER.Children[tileid - 1]).SetUnMute();
        }

        /// <summary>
        /// Passes play state and speed to the tile whose _tileID matches, on the dispatcher; a
        /// missing ID does nothing.
        /// </summary>
        public void SetSearchControl(int TileID, int PlayState, int PlaySpeed)
        {
            this.Dispatcher.BeginInvoke(() =>
            {
                foreach (MediaPlayerCtl frame in this.WP_TILECONTAINER.Children)
                {
                    if (frame._tileID == TileID)
                    {
                        frame.SetSearchPlayInfo(PlayState, PlaySpeed);
                        break;
                    }
                }
            });
        }

        /// <summary>
        /// Like the status setters below, this queues the lookup on the dispatcher, acts on the
        /// first tile with this _tileID, and does nothing when none matches.
        /// </summary>
        public void SetNotSupportCodec(int tileID)
        {
           this.Dispatcher.BeginInvoke(  () =>
            {
                foreach (MediaPlayerCtl _mediaCtl in this.WP_TILECONTAINER.Children)
                {
                    if (_mediaCtl._tileID == tileID)
                    {
                        _mediaCtl.NotSupportCodec();
                        break;
                    }
                }
            });
        }

        /// <summary>
        /// Marks the matching tile as having lost video.
        /// </summary>
        public void SetVideoLoss(int tileID)
        {
            this.Dispatcher.BeginInvoke(() =>
            {
                foreach (MediaPlayerCtl _mediaCtl in this.WP_TILECONTAINER.Children)
                {
                    if (_mediaCtl._tileID == tileID)
                    {
                        _mediaCtl.VideoLoss();
                        break;
                    }
                }
            });
        }

        /// <summary>
        /// Marks the matching tile with a media access error.
        /// </summary>
        public void SetMediaAccessError(int tileID)
        {
            this.Dispatcher.BeginInvoke(() =>
            {
                foreach (MediaPlayerCtl _mediaCtl in this.WP_TILECONTAINER.Children)
                {
                    if (_mediaCtl._tileID == tileID)
                    {
                        _mediaCtl.MediaAccessError();
                        break;
                    }
                }
            });
        }

        /// <summary>
        /// Applies the tile's covert display to the matching tile.
        /// </summary>
        public void SetCovert(int tileID)
        {
            this.Dispatcher.BeginInvoke(() =>
            {
                foreach (MediaPlayerCtl _mediaCtl in this.WP_TILECONTAINER.Children)
                {
                    if (_mediaCtl._tileID == tileID)
                    {
                        _mediaCtl.MediaCovert();
                        break;
                    }
                }
            });
        }

        /// <summary>
        /// Shows the matching tile as video off.
        /// </summary>
        public void SetVideoOff(int tileID)
        {
            this.Dispatcher.BeginInvoke(() =>
            {
                foreach (MediaPlayerCtl _mediaCtl in this.WP_TILECONTAINER.Children)
                {
                    if (_mediaCtl._tileID == tileID)
                    {
                        _mediaCtl.MediaVideoOff();
                        break;
                    }
                }
            });
        }

        /// <summary>
        /// Shows the matching tile as disconnected; the container itself stays enabled.
        /// </summary>
        public void SetDisconnect(int tileID)
        {
            this.Dispatcher.BeginInvoke(() =>
            {
                foreach (MediaPlayerCtl _mediaCtl in this.WP_TILECONTAINER.Children)
                {
                    if (_mediaCtl._tileID == tileID)
                    {
                        _mediaCtl.Disconnect();
                        break;
                    }
                }
            });
        }

        /// <summary>
        /// Passes the event type to the matching tile. Unlike DeviceEventHappen, an exception from
        /// the tile is not caught here.
        /// </summary>
        public void SetDeviceEvent(int tileID, int type)
        {
            this.Dispatcher.BeginInvoke(() =>
            {
                foreach (MediaPlayerCtl _mediaCtl in this.WP_TILECONTAINER.Children)
                {
                    if (_mediaCtl._tileID == tileID)
                    {
                        _mediaCtl.EventHappen(type);
                        break;
                    }
                }
            });
        }

        /// <summary>
        /// Tells the matching tile that playback is ready.
        /// </summary>
        public void SetPlayReady(int tileID)
        {
            this.Dispatcher.BeginInvoke(() =>
            {
                foreach (MediaPlayerCtl _mediaCtl in this.WP_TILECONTAINER.Children)
                {
                    if (_mediaCtl._tileID == tileID)
                    {
                        _mediaCtl.PlayReady();
                        break;
                    }
                }
            });
        }

        /// <summary>
        /// Each call queues its own canvas refresh, so repeated calls lead to repeated refreshes.
        /// </summary>
        public void AllTileRefresh()
        {
            this.Dispatcher.BeginInvoke(() =>
            {
                this.WP_TILECONTAINER.Refresh();
            });
        }
        #endregion

        #region [ Function - Event From UI ]

        /// <summary>
        /// Runs synchronously, unlike most tile setters here. Only the first tile with this ID is
        /// changed.
        /// </summary>
        public void DeviceAreaZoomEvent(int tileID, int status)
        {
            foreach (MediaPlayerCtl _mediaCtl in this.WP_TILECONTAINER.Children)
            {
                if (_mediaCtl._tileID == tileID)
                {
                    // A status of 1 starts area zoom, and any other value ends it.
                    if (status == 1) _mediaCtl.StartAreaZoomAction();
                    else _mediaCtl.EndAreaZoomAction();
                    break;
                }
            }
        }

        /// <summary>
        /// 특정 타일의 영역 줌 모드가 바뀌었을 경우
        /// </summary>
        private void mediaCtl_AreaZoomModeChanged(object sender, TILE_CMD cmd)
        {
            // Only AREA_ZOOM_MODE_ON is handled; any other command returns at once.
            switch (cmd)
            {
                // 현재 영역 줌 상태이면,
                case TILE_CMD.AREA_ZOOM_MODE_ON:
                // 컨테이너에 딸린 타일들 중 영역 줌 모드인 타일을 센다.
                if (this.IsOneCHMode == false && this._mode != UI_MODE.SEARCH && this._divisionmode != DIVISION_MODE.ONE)
                {
                    // Zoomed tiles are counted only in split view, outside SEARCH mode, and with a
                    // division other than ONE.
                    int interval = 0;
                    foreach (MediaPlayerCtl _mediaCtl in this.WP_TILECONTAINER.Children)
                    {
                        if (_mediaCtl.IsAreaZoomMode() == true)
                        {
                            interval++;
                        }
                    }
                }
                    break;

                default:
                    return;
            }
        }
        #endregion

        #region - Function - NiwControl

        public void Disconnect()
        {
            _IsConnect = false;

            // Disabling the control blocks input to every tile until Connect re-enables it.
            this.Dispatcher.BeginInvoke(() =>
            {
                this.IsEnabled = false;
            });
        }

        /// <summary>
        /// Mirrors Disconnect: the flag changes at once and IsEnabled follows on the dispatcher.
        /// </summary>
        public void Connect()
        {
            _IsConnect = true;

            this.Dispatcher.BeginInvoke(() =>
            {
                this.IsEnabled = true;
            });
        }

        /// <summary>
        /// Confirms the events on every tile synchronously.
        /// </summary>
        public void AllDeviceEventConfirm()
        {
            foreach (MediaPlayerCtl _mediaCtl in this.WP_TILECONTAINER.Children)
            {
                _mediaCtl.AllEventConfirm();
            }
        }

        /// <summary>
        /// Same routing as SetDeviceEvent, but an exception thrown by the tile is caught and logged
        /// with the base exception's stack trace, so it does not escape the dispatcher callback.
        /// </summary>
        public void DeviceEventHappen(int tileID, int type)
        {
            this.Dispatcher.BeginInvoke(() =>
            {
                foreach (MediaPlayerCtl _mediaCtl in this.WP_TILECONTAINER.Children)
                {
                    if (_mediaCtl._tileID == tileID)
                    {
                        try
                        {
                            _mediaCtl.EventHappen(type);
                        }
                        catch (Exception excp)
                        {
                            NiwDebug.WriteLine(String.Format("Exception : {0} - {1}", excp.GetBaseException().StackTrace, excp));
                        }
                        break;
                    }
                }
            });
        }

        /// <summary>
        /// Synchronous; only the first tile with this ID confirms the event type.
        /// </summary>
        public void DeviceEventConfirm(int tileID, int type)
        {
            foreach (MediaPlayerCtl _mediaCtl in this.WP_TILECONTAINER.Children)
            {
                if (_mediaCtl._tileID == tileID)
                {
                    _mediaCtl.EventConfirm(type);
                    break;
                }
            }
        }

        /// <summary>
        /// Puts the matching tile back into its initial state with Init; the tile stays in the
        /// layout.
        /// </summary>
        public void CameraDrop(int tileID)
        {
            foreach (MediaPlayerCtl _mediaCtl in this.WP_TILECONTAINER.Children)
            {
                if (_mediaCtl._tileID == tileID)
                {
                    _mediaCtl.Init();
                    break;
                }
            }
        }

        /// <summary>
        /// Returns the camera ID of the tile with this ID, -1 when no tile matches, and -2 when
        /// enumeration throws.
        /// </summary>
        public int GetCameraID(int tileID)
        {
            try
            {
                foreach (MediaPlayerCtl _mediaCtl in this.WP_TILECONTAINER.Children)
                {
                    if (_mediaCtl._tileID == tileID)
                    {
                        return (int)_mediaCtl._cameraID;
                    }
                }
            }
            catch
            {
                // Any exception lands here, such as the cast failing for a child that is not a
                // MediaPlayerCtl.
                return (-2);
            }
            // -1 means the loop finished without finding the tile ID.
            return (-1);
        }

        /// <summary>
        /// Reprints the matching tile's camera info on the dispatcher.
        /// </summary>
        public void RefreshFrameModeText(int tileID)
        {
            this.Dispatcher.BeginInvoke(() =>
            {
                foreach (MediaPlayerCtl _mediaCtl in this.WP_TILECONTAINER.Children)
                {
                    if (_mediaCtl._tileID == tileID)
                    {
                        _mediaCtl.PrintCameraInfo();
                        break;
                    }
                }
            });
        }

        /// <summary>
        /// Does the same as RefreshFrameModeText: the warning text is redrawn through
        /// PrintCameraInfo.
        /// </summary>
        public void RefreshWarningText(int tileID)
        {
            this.Dispatcher.BeginInvoke(() =>
            {
                foreach (MediaPlayerCtl _mediaCtl in this.WP_TILECONTAINER.Children)
                {
                    if (_mediaCtl._tileID == tileID)
                    {
                        _mediaCtl.PrintCameraInfo();
                        break;
                    }
                }
            });
        }

        /// <summary>
        /// Matches by camera ID, not tile ID. If one camera is shown in two tiles, only the first
        /// tile in child order gets the new info.
        /// </summary>
        public void SetOneCameraInfo(CCameraObject cameraobject)
        {
            foreach (MediaPlayerCtl _mediaCtl in this.WP_TILECONTAINER.Children)
            {
                if (_mediaCtl._cameraID == cameraobject.cameraID)
                {
                    _mediaCtl.SetCameraInfo(cameraobject);
                    break;
                }
            }
        }

        /// <summary>
        /// Tears down every tile and leaves the container empty until the next SetDivision rebuild.
        /// Runs synchronously.
        /// </summary>
        public void Clear()
        {
            foreach (MediaPlayerCtl _mediaCtl in this.WP_TILECONTAINER.Children)
            {
                #region 연결 중단

                _mediaCtl.StopLive();
                _mediaCtl.MediaClear();

                // All five handlers attached in SetDivision are removed, so the cleared tiles no
                // longer call back into this container.
                _mediaCtl.TileExecute -= this.mediaCtl_TileExecute;
                _mediaCtl.TileDoubleClick -= this.mediaCtl_TileDoubleClick;
                _mediaCtl.TileClick -= this.mediaCtl_TileClick;
                _mediaCtl.TileTimeDisplay -= this.mediaCtl_TileTimeDisplay;
                _mediaCtl.AreaZoomModeChanged -= this.mediaCtl_AreaZoomModeChanged;

                // The tile's own Clear runs after its stream is stopped and its handlers are
                // detached.
                _mediaCtl.Clear();

                #endregion
            }

            // Removing the children last lets every tile above be stopped and detached first.
            this.WP_TILECONTAINER.Children.Clear();
        }
        #endregion
    }
}
