/*
 * Shows mute, unmute and a volume slider for the selected video tile, and keeps each tile's volume
 * and mute flag in its TileInfo. Each handler asks TileInfos.Instance for the selected tile,
 * writes _volume or _isMute on it, and raises volumeChange or muteChange. SetClickedTile goes the
 * other way: it reads the selected tile's status, audio flag and stored values and sets the
 * controls from them, so call it whenever the selection changes. UI changes made outside the click
 * handlers are queued through Dispatcher.BeginInvoke.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Resources;
using LangLib_SL;
using WEB_CLIENT_CC.Structs;
using WEB_CLIENT_CC.GTileContainer;

namespace WEB_CLIENT_CC_UI
{
    public partial class VOLUMEControl : UserControl
    {
        /// <summary>
        /// Carries the new slider value; muteChange carries no value, so listeners read _isMute
        /// from the selected tile.
        /// </summary>
        public event volumeChanged volumeChange;
        public event muteChanged muteChange;

        private UI_MODE _mode;
        private bool _IsConnect;

        public VOLUMEControl()
        {
            InitializeComponent();

            this.BTN_MUTE.Click += new RoutedEventHandler(BTN_MUTE_Click);
            this.BTN_UNMUTE.Click += new RoutedEventHandler(BTN_UNMUTE_Click);
            // The slider's own valueChage event drives volume updates here, not the standard
            // ValueChanged event.
            this.SL_VOLUME.valueChage += new valueChanged(SL_VOLUME_valueChage);

            Alldisable();

            this.BTN_MUTE.ButtonToolTipText = MultilingualOperation.GetTransText("MUTE ");
            this.BTN_UNMUTE.ButtonToolTipText = MultilingualOperation.GetTransText("MUTE ");
        }

        void SL_VOLUME_valueChage(object sender, double value)
        {
            // Reads the selected tile again on each slider change, so the stored volume always
            // follows whichever tile is selected now.
            TileInfo _tileinfo = TileInfos.Instance.GetSelectedTileInfo();
            // With no tile selected the value is not stored, but volumeChange is still raised.
            if (_tileinfo != null)
            _tileinfo._volume = this.SL_VOLUME.Value;
            if (volumeChange != null)
                this.volumeChange(this, this.SL_VOLUME.Value);
        }

        public void SetMode(UI_MODE mode)
        {
            _mode = mode;
            this.Dispatcher.BeginInvoke(delegate
            {
                // Reads the field, not the parameter, so when several calls are queued each
                // delegate applies the latest mode.
                switch (this._mode)
                {
                    case UI_MODE.LIVE_MODE:
                        // Live and record modes lock the mute button and slider; SetClickedTile
                        // turns them back on per tile.
                        BTN_MUTE.IsEnabled = false;
                        SL_VOLUME.IsEnabled = false;
                        this.Visibility = System.Windows.Visibility.Visible;
                        break;
                    case UI_MODE.REC_MODE:
                        BTN_MUTE.IsEnabled = false;
                        SL_VOLUME.IsEnabled = false;
                        this.Visibility = System.Windows.Visibility.Visible;

                        break;
                    case UI_MODE.PLAY_MODE:
                        this.Visibility = System.Windows.Visibility.Collapsed;
                        break;
                    case UI_MODE.IDLE_MODE:
                        Alldisable();
                        break;
                    default:
                        break;
                }
            });
        }


        /// <summary>
        /// Does the same as SL_VOLUME_valueChage but writes to the selected tile without a null
        /// check, so it expects a tile to be selected.
        /// </summary>
        private void SL_VOLUME_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            TileInfo _tileinfo = TileInfos.Instance.GetSelectedTileInfo();
            _tileinfo._volume = this.SL_VOLUME.Value;
            if (volumeChange != null)
                this.volumeChange(this, this.SL_VOLUME.Value);
        }
        /// <summary>
        /// BTN_MUTE is the button shown while muted, so clicking it unmutes: it clears _isMute,
        /// enables the slider and swaps in BTN_UNMUTE.
        /// </summary>
        private void BTN_MUTE_Click(object sender, RoutedEventArgs e)
        {
            TileInfo _tileinfo = TileInfos.Instance.GetSelectedTileInfo();

            this.BTN_MUTE.IsEnabled = true;
            this.BTN_UNMUTE.IsEnabled = true;
            this.SL_VOLUME.IsEnabled = true;

            if (_tileinfo != null)
            _tileinfo._isMute = false;

            if (this.muteChange != null)
                this.muteChange(this);
            this.BTN_MUTE.Visibility = System.Windows.Visibility.Collapsed;
            this.BTN_UNMUTE.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// Clicking BTN_UNMUTE mutes: it sets _isMute, locks the slider and shows BTN_MUTE again.
        /// </summary>
        private void BTN_UNMUTE_Click(object sender, RoutedEventArgs e)
        {
            TileInfo _tileinfo = TileInfos.Instance.GetSelectedTileInfo();
            this.BTN_MUTE.IsEnabled = true;
            this.BTN_UNMUTE.IsEnabled = true;
            this.SL_VOLUME.IsEnabled = false;

            if (_tileinfo != null)
            _tileinfo._isMute = true;

            if (this.muteChange != null)
                this.muteChange(this);

            this.BTN_MUTE.Visibility = System.Windows.Visibility.Visible;
            this.BTN_UNMUTE.Visibility = System.Windows.Visibility.Collapsed;
        }
        public void SequenceStart()
        {
            // This blocks mouse input to the whole control without touching IsEnabled, so
            // SequenceStop brings back the same state.
            IsHitTestVisible = false;
        }
        public void SequenceStop()
        {
            IsHitTestVisible = true;
        }
        public void SetClickedTile()
        {
            TileInfo _tileinfo = TileInfos.Instance.GetSelectedTileInfo();
            if (_tileinfo == null) return;

            // Only tiles in live, record or network status can have audio controls; the other
            // statuses, listed or not, fall through to the default branch and disable everything.
            switch (_tileinfo._status)
            {
                case TILE_STATUS.TILE_LIVE:
                case TILE_STATUS.TILE_REC:
                case TILE_STATUS.TILE_NET:
                    switch (_mode)
                    {
                        case UI_MODE.LIVE_MODE:
                            // A tile without audio in live mode gets disabled controls that show
                            // the muted-state button.
                            if (_tileinfo._isAudio)
                            {
                                SetTileVolume(_tileinfo);
                            }
                            else
                            {
                                this.Dispatcher.BeginInvoke(delegate()
                                {
                                    this.BTN_MUTE.IsEnabled = false;
                                    this.BTN_UNMUTE.IsEnabled = false;
                                    this.SL_VOLUME.IsEnabled = false;

                                    this.BTN_MUTE.Visibility = System.Windows.Visibility.Visible;
                                    this.BTN_UNMUTE.Visibility = System.Windows.Visibility.Collapsed;
                                });
                            }
                            break;
                        case UI_MODE.REC_MODE:
                            // In record mode the tile's stored values are used without checking
                            // _isAudio.
                            SetTileVolume(_tileinfo);
                            break;
                    }
                    break;
                case TILE_STATUS.TILE_NE_LIVE:
                case TILE_STATUS.TILE_NE_REC:
                case TILE_STATUS.TILE_NE_NET:
                case TILE_STATUS.TILE_NE_LIVE_ERROR:
                case TILE_STATUS.TILE_NE_REC_ERROR:

                default:
                    this.Dispatcher.BeginInvoke(delegate()
                    {
                        this.BTN_MUTE.IsEnabled = false;
                        this.BTN_UNMUTE.IsEnabled = false;
                        this.SL_VOLUME.IsEnabled = false;
                    });
                    break;
            }
        }

        /// <summary>
        /// The delegate reads _isMute and _volume when it runs, so changes to the tile made before
        /// then are shown. The slider value is restored in both branches, so a muted tile keeps its
        /// level for when it is unmuted.
        /// </summary>
        private void SetTileVolume(TileInfo tileinfo)
        {
            this.Dispatcher.BeginInvoke(delegate()
            {
                if (tileinfo._isMute)
                {
                    this.BTN_MUTE.Visibility = System.Windows.Visibility.Visible;
                    this.BTN_UNMUTE.Visibility = System.Windows.Visibility.Collapsed;
                    this.BTN_MUTE.IsEnabled = true;
                    this.BTN_UNMUTE.IsEnabled = true;
                    this.SL_VOLUME.IsEnabled = false;
                    this.SL_VOLUME.Value = tileinfo._volume;
                }
                else
                {
                    this.BTN_MUTE.Visibility = System.Windows.Visibility.Collapsed;
                    this.BTN_UNMUTE.Visibility = System.Windows.Visibility.Visible;
                    this.BTN_MUTE.IsEnabled = true;
                    this.BTN_UNMUTE.IsEnabled = true;
                    this.SL_VOLUME.IsEnabled = true;
                    this.SL_VOLUME.Value = tileinfo._volume;
                }
            });
        }
        public void Disconnet()
        {
            this._IsConnect = false;
            Alldisable();
        }

        public void Connect()
        {
            // This only sets the flag; the controls stay disabled until SetClickedTile sets them
            // for a tile.
            this._IsConnect = true;
        }

        private void Alldisable()
        {
            this.Dispatcher.BeginInvoke(delegate
            {
                this.BTN_MUTE.IsEnabled = false;
                this.BTN_UNMUTE.IsEnabled = false;
                this.SL_VOLUME.IsEnabled = false;
            });
        }
    }
}
