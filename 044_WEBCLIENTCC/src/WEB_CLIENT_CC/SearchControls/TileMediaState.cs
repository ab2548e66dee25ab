/*
 * Holds the state of one tile as notifying properties: an id, a state type and speed, and boolean
 * flags named after playback controls, the timeline, line sizing and track overlap. Every setter
 * compares the new value with the stored one and calls RaisePropertyChanged from ObservableBase
 * only on a real change, so assigning the same value twice announces nothing. Instances can be
 * gathered in the static TileStateCollection, one list shared by all code in the process rather
 * than one per object.
 */
using System.Collections.ObjectModel;

namespace WEB_CLIENT_CC.SearchControls
{
    /// <summary>
    /// Has no constructor of its own, so creating an instance does not place it in
    /// TileStateCollection; a caller has to add it there.
    /// </summary>
    public class TileMediaState : ObservableBase
    {
        /// <summary>
        /// Backing fields for the properties below; they start at 0 and false, and writes made
        /// directly to them are not announced, only writes through the properties are.
        /// </summary>
        int _TileID;
        byte _TileStateType;
        int _TileStateSpeed;
        bool _IsEnable_FFControl;
        bool _IsEnable_FIRSTControl;
        bool _IsEnable_FRControl;
        bool _IsEnable_LASTControl;
        bool _IsEnable_NEXTControl;
        bool _IsEnable_PAUSEControl;
        bool _IsEnable_PLAYControl;
        bool _IsEnable_PREVControl;
        bool _IsEnable_REVPLAYControl;
        bool _IsHitTestVisibleTimeline;
        bool _IsEnable_CustomTimeline;
        bool _IsEnableLlineSizeup;
        bool _IsEnalblelineSizedown;
        bool _IsEnableCBOverlapTrack;

        /// <summary>
        /// Static and public, so every caller sees and edits the same list; as an
        /// ObservableCollection it reports items added or removed, while changes inside an item are
        /// reported by that item's own property notifications.
        /// </summary>
        public static ObservableCollection<TileMediaState> TileStateCollection = new ObservableCollection<TileMediaState>();

        /// <summary>
        /// Nothing here checks that the id is unique within TileStateCollection, so two entries may
        /// carry the same TileID.
        /// </summary>
        public int TileID
        {
            get
            {
                return _TileID;
            }
            set
            {
                // Equality guard: without it listeners would be notified on every assignment even
                // when nothing changed; every setter below repeats it.
                if (_TileID != value)
                {
                    _TileID = value;

                    // Raised after the field is written, so a listener that reads TileID during
                    // the notification already sees the new value.
                    this.RaisePropertyChanged(p => p.TileID);
                }
            }
        }

        /// <summary>
        /// Stored as a byte, so only 0 to 255 fit; this class gives the values no meaning of its
        /// own.
        /// </summary>
        public byte TileStateType
        {
            get
            {
                return _TileStateType;
            }
            set
            {
                if (_TileStateType != value)
                {
                    _TileStateType = value;

                    this.RaisePropertyChanged(p => p.TileStateType);
                }
            }
        }

        /// <summary>
        /// No range check: zero, negative or very large speeds are stored and announced as given.
        /// </summary>
        public int TileStateSpeed
        {
            get
            {
                return _TileStateSpeed;
            }
            set
            {
                if (_TileStateSpeed != value)
                {
                    _TileStateSpeed = value;

                    this.RaisePropertyChanged(p => p.TileStateSpeed);
                }
            }
        }

        /// <summary>
        /// First of the IsEnable_* flags; each starts false and is only stored and announced here,
        /// with no link between flags, so turning one on never changes another.
        /// </summary>
        public bool IsEnable_FFControl
        {
            get
            {
                return _IsEnable_FFControl;
            }
            set
            {
                if (_IsEnable_FFControl != value)
                {
                    _IsEnable_FFControl = value;

                    this.RaisePropertyChanged(p => p.IsEnable_FFControl);
                }
            }
        }

        public bool IsEnable_FIRSTControl
        {
            get
            {
                return _IsEnable_FIRSTControl;
            }
            set
            {
                if (_IsEnable_FIRSTControl != value)
                {
                    _IsEnable_FIRSTControl = value;

                    this.RaisePropertyChanged(p => p.IsEnable_FIRSTControl);
                }
            }
        }
        public bool IsEnable_FRControl
        {
            get
            {
                return _IsEnable_FRControl;
            }
            set
            {
                if (_IsEnable_FRControl != value)
                {
                    _IsEnable_FRControl = value;

                    this.RaisePropertyChanged(p => p.IsEnable_FRControl);
                }
            }
        }

        public bool IsEnable_LASTControl
        {
            get
            {
                return _IsEnable_LASTControl;
            }
            set
            {
                if (_IsEnable_LASTControl != value)
                {
                    _IsEnable_LASTControl = value;

                    this.RaisePropertyChanged(p => p.IsEnable_LASTControl);
                }
            }
        }
        public bool IsEnable_NEXTControl
        {
            get
            {
                return _IsEnable_NEXTControl;
            }
            set
            {
                if (_IsEnable_NEXTControl != value)
                {
                    _IsEnable_NEXTControl = value;

                    this.RaisePropertyChanged(p => p.IsEnable_NEXTControl);
                }
            }
        }

        public bool IsEnable_PAUSEControl
        {
            get
            {
                return _IsEnable_PAUSEControl;
            }
            set
            {
                if (_IsEnable_PAUSEControl != value)
                {
                    _IsEnable_PAUSEControl = value;

                    this.RaisePropertyChanged(p => p.IsEnable_PAUSEControl);
                }
            }
        }

        /// <summary>
        /// PLAY and PAUSE are separate fields, so both can be true at once unless the caller keeps
        /// them apart.
        /// </summary>
        public bool IsEnable_PLAYControl
        {
            get
            {
                return _IsEnable_PLAYControl;
            }
            set
            {
                if (_IsEnable_PLAYControl != value)
                {
                    _IsEnable_PLAYControl = value;

                    this.RaisePropertyChanged(p => p.IsEnable_PLAYControl);
                }
            }
        }

        public bool IsEnable_PREVControl
        {
            get
            {
                return _IsEnable_PREVControl;
            }
            set
            {
                if (_IsEnable_PREVControl != value)
                {
                    _IsEnable_PREVControl = value;

                    this.RaisePropertyChanged(p => p.IsEnable_PREVControl);
                }
            }
        }
        public bool IsEnable_REVPLAYControl
        {
            get
            {
                return _IsEnable_REVPLAYControl;
            }
            set
            {
                if (_IsEnable_REVPLAYControl != value)
                {
                    _IsEnable_REVPLAYControl = value;

                    this.RaisePropertyChanged(p => p.IsEnable_REVPLAYControl);
                }
            }
        }

        /// <summary>
        /// Like the other flags, this class does not act on it; it only keeps the value and
        /// announces changes.
        /// </summary>
        public bool IsHitTestVisibleTimeline
        {
            get
            {
                return _IsHitTestVisibleTimeline;
            }
            set
            {
                if (_IsHitTestVisibleTimeline != value)
                {
                    _IsHitTestVisibleTimeline = value;

                    this.RaisePropertyChanged(p => p.IsHitTestVisibleTimeline);
                }
            }
        }

        public bool IsEnable_CustomTimeline
        {
            get
            {
                return _IsEnable_CustomTimeline;
            }
            set
            {
                if (_IsEnable_CustomTimeline != value)
                {
                    _IsEnable_CustomTimeline = value;

                    this.RaisePropertyChanged(p => p.IsEnable_CustomTimeline);
                }
            }
        }

        /// <summary>
        /// Property names keep their existing spelling, here and in IsEnalblelineSizedown; anything
        /// that looks the property up by name must use exactly that text.
        /// </summary>
        public bool IsEnableLlineSizeup
        {
            get
            {
                return _IsEnableLlineSizeup;
            }
            set
            {
                if (_IsEnableLlineSizeup != value)
                {
                    _IsEnableLlineSizeup = value;

                    this.RaisePropertyChanged(p => p.IsEnableLlineSizeup);
                }
            }
        }

        public bool IsEnalblelineSizedown
        {
            get
            {
                return _IsEnalblelineSizedown;
            }
            set
            {
                if (_IsEnalblelineSizedown != value)
                {
                    _IsEnalblelineSizedown = value;

                    this.RaisePropertyChanged(p => p.IsEnalblelineSizedown);
                }
            }
        }

        public bool IsEnableCBOverlapTrack
        {
            get
            {
                return _IsEnableCBOverlapTrack;
            }
            set
            {
                if (_IsEnableCBOverlapTrack != value)
                {
                    _IsEnableCBOverlapTrack = value;

                    this.RaisePropertyChanged(p => p.IsEnableCBOverlapTrack);
                }
            }
        }
    }
}
