/*
 * Holds the editable state of one video source for a hardware setup screen: identity numbers, a
 * display name, option lists for each setting, the chosen item and index for each list, list
 * visibilities, current setting values and display styling. Each property is a backing field plus
 * a getter and setter. Most setters store the value and then call the inherited
 * RaisePropertyChanged with a lambda that selects that same property. No member computes anything
 * from another, so the option list, chosen item, index and current value for a setting can drift
 * apart unless the caller updates each one. The two dictionary properties make no
 * RaisePropertyChanged call, and no setter validates its input.
 */
using System;
using System.Collections.Generic;
using SETUP_UI.Common;
using SETUP_UI.Common.Enums;
using System.Windows;
using System.Windows.Media;
using SETUP_UI.Common.Structs;

namespace SETUP_UI.HardwareSetup.Video
{
    /// <summary>
    /// Extends ObservableBase to use its RaisePropertyChanged helper. There is no constructor, so
    /// every field starts at its initializer or its type default: null for strings, lists and
    /// dictionaries, 0 for the ids, and -1 for the select indexes.
    /// </summary>
    public class VideoDataSource : ObservableBase
    {
        /// <summary>
        /// Free-form string that nothing in this class reads or interprets; it starts null.
        /// </summary>
        private string tag;
        public string Tag
        {
            get
            {
                return tag;
            }
            set
            {
                tag = value;
                // The call comes after the assignment, so a handler that reads Tag in response
                // sees the new value. There is no equality check, so assigning the value Tag
                // already holds still makes the call; the same holds for every notifying setter
                // below.
                this.RaisePropertyChanged(p => p.Tag);
            }
        }

        /// <summary>
        /// Starts false because it has no initializer. Nothing here ties it to Foreground or
        /// FontWeightType, so changing it leaves the styling as it is.
        /// </summary>
        private bool _IsEnabled;
        public bool IsEnabled
        {
            get
            {
                return _IsEnabled;
            }
            set
            {
                _IsEnabled = value;
                this.RaisePropertyChanged(p => p.IsEnabled);
            }
        }

        /// <summary>
        /// Each instance creates its own gray SolidColorBrush, so instances never share this
        /// starting brush. Assigning Foreground replaces the reference rather than recoloring the
        /// existing brush.
        /// </summary>
        private Brush foreground = new SolidColorBrush(Colors.Gray);
        public Brush Foreground
        {
            get
            {
                return foreground;
            }
            set
            {
                foreground = value;
                this.RaisePropertyChanged(p => p.Foreground);
            }
        }

        /// <summary>
        /// Kept as text, not a number, so any arithmetic or numeric ordering needs a parse by the
        /// caller; null until set.
        /// </summary>
        private String cameraIndex;
        public String CameraIndex
        {
            get
            {
                return cameraIndex;
            }
            set
            {
                cameraIndex = value;
                this.RaisePropertyChanged(p => p.CameraIndex);
            }
        }

        /// <summary>
        /// Both uid fields default to 0 and take any UInt32 unchecked, so a reading of 0 may just
        /// mean the field was never assigned.
        /// </summary>
        private UInt32 videoUid;
        public UInt32 VideoUid
        {
            get
            {
                return videoUid;
            }
            set
            {
                videoUid = value;
                this.RaisePropertyChanged(p => p.VideoUid);
            }
        }


        private UInt32 cameraUid;
        public UInt32 CameraUid
        {
            get
            {
                return cameraUid;
            }
            set
            {
                cameraUid = value;
                this.RaisePropertyChanged(p => p.CameraUid);
            }
        }

        /// <summary>
        /// Display text only; null until set, and no check ties it to CameraIndex or CameraUid.
        /// </summary>
        private String cameraName;
        public String CameraName
        {
            get
            {
                return cameraName;
            }
            set
            {
                cameraName = value;
                this.RaisePropertyChanged(p => p.CameraName);
            }          
        }

        #region Setting List
        /// <summary>
        /// Each list holds the choices offered for one setting, as strings. The setter replaces the
        /// whole reference. Adding or removing entries in place on the existing List&lt;T&gt; makes
        /// no RaisePropertyChanged call, because List&lt;T&gt; raises no change events of its own,
        /// so assign a new list to announce a change.
        /// </summary>
        private List<String> resolutionList;          
        public List<String> ResolutionList
        {
            get
            {
                return resolutionList;
            }
            set
            {
                resolutionList = value;
                this.RaisePropertyChanged(p => p.ResolutionList);
            }
        }

        /// <summary>
        /// Same pattern as ResolutionList: null until assigned, and only reassignment triggers
        /// RaisePropertyChanged.
        /// </summary>
        private List<String> qualityList;
        public List<String> QualityList
        {
            get
            {
                return qualityList;
            }
            set
            {
                qualityList = value;
                this.RaisePropertyChanged(p => p.QualityList);
            }
        }


        private List<String> framerateList; 

        public List<String> FramerateList 
        { 
            get 
            { 
                return framerateList; 
            } 
            set 
            { 
                framerateList = value;
                this.RaisePropertyChanged(p => p.FramerateList);
            } 
        }

        /// <summary>
        /// Like the other lists, no check ensures it is non-empty or free of duplicates; a
        /// duplicate string would be offered twice.
        /// </summary>
        private List<String> compresstionRatioList;
        public List<String> CompresstionRatioList
        {
            get
            {
                return compresstionRatioList;
            }
            set
            {
                compresstionRatioList = value;
                this.RaisePropertyChanged(p => p.CompresstionRatioList);
            }
        }

        private List<String> bitrateControlList;
        public List<String> BitrateControlList
        {
            get
            {
                return bitrateControlList;
            }
            set
            {
                bitrateControlList = value;
                this.RaisePropertyChanged(p => p.BitrateControlList);
            }
        }

        /// <summary>
        /// Last of the option lists; it follows the same replace-to-notify rule.
        /// </summary>
        private List<String> gopSizeList;
        public List<String> GopSizeList
        {
            get
            {
                return gopSizeList;
            }
            set
            {
                gopSizeList = value;
                this.RaisePropertyChanged(p => p.GopSizeList);
            }
        }
        #endregion
        #region Setting List Item
        /// <summary>
        /// Holds the chosen entry for a list as its own string. Nothing checks that the string
        /// appears in the matching list or agrees with the matching select index, so callers must
        /// update both together.
        /// </summary>
        private string resolutionListItem;
        public string ResolutionListItem
        {
            get
            {
                return resolutionListItem;
            }
            set
            {
                resolutionListItem = value;
                this.RaisePropertyChanged(p => p.ResolutionListItem);
            }
        } 

        private string qualityListItem;
        public string QualityListItem
        {
            get
            {
                return qualityListItem;
            }
            set
            {
                qualityListItem = value;
                this.RaisePropertyChanged(p => p.QualityListItem);
            }
        } 

        private string framerateListItem; 

        public string FramerateListItem 
        { 
            get 
            { 
                return framerateListItem; 
            } 
            set 
            { 
                framerateListItem = value;
                this.RaisePropertyChanged(p => p.FramerateListItem);
            } 
        }

        private string compresstionRatioListItem;
        public string CompresstionRatioListItem
        {
            get
            {
                return compresstionRatioListItem;
            }
            set
            {
                compresstionRatioListItem = value;
                this.RaisePropertyChanged(p => p.CompresstionRatioListItem);
            }
        }

        private string bitrateControlListItem;           
        public string BitrateControlListItem
        {
            get
            {
                return bitrateControlListItem;
            }
            set
            {
                bitrateControlListItem = value;
                this.RaisePropertyChanged(p => p.BitrateControlListItem);
            }
        }

        private string gopSizeListItem;
        public string GopSizeListItem
        {
            get
            {
                return gopSizeListItem;
            }
            set
            {
                gopSizeListItem = value;
                this.RaisePropertyChanged(p => p.GopSizeListItem);
            }
        }
        #endregion

        #region SelectIndex

        /// <summary>
        /// Select indexes start at -1, which is no valid list position, so until a caller sets one
        /// the value reads as nothing chosen. Values are not range-checked: with a three-entry
        /// ResolutionList the valid positions are 0 to 2, yet 5 would be stored and passed to
        /// RaisePropertyChanged unchanged.
        /// </summary>
        private int resolutionListSelectIndex = -1; 

        public int ResolutionListSelectIndex 
        { 
            get 
            { 
                return resolutionListSelectIndex; 
            } 
            set 
            { 
                resolutionListSelectIndex = value;
                this.RaisePropertyChanged(p => p.ResolutionListSelectIndex);
            }
        }


        /// <summary>
        /// Same -1 start and lack of bounds check as ResolutionListSelectIndex.
        /// </summary>
        private int qualityListSelectIndex  = -1;

 

        public int QualityListSelectIndex 
        { 
            get 
            { 
                return qualityListSelectIndex; 
            } 
            set 
            { 
                qualityListSelectIndex = value;
                this.RaisePropertyChanged(p => p.QualityListSelectIndex);
            }
        }

        private int framerateListSelectIndex  = -1; 

        public int FramerateListSelectIndex 
        { 
            get 
            { 
                return framerateListSelectIndex; 
            } 
            set 
            { 
                framerateListSelectIndex = value;
                this.RaisePropertyChanged(p => p.FramerateListSelectIndex);
            }
        }

        private int compresstionRatioListSelectIndex = -1;
        public int CompresstionRatioListSelectIndex
        {
            get
            {
                return compresstionRatioListSelectIndex;
            }
            set
            {
                compresstionRatioListSelectIndex = value;
                this.RaisePropertyChanged(p => p.CompresstionRatioListSelectIndex);
            }
        }

        /// <summary>
        /// Same -1 start as the other indexes; it is stored without any check against a list's
        /// length.
        /// </summary>
        private int biterateControlListSelectIndex = -1;
        public int BiterateControlListSelectIndex
        {
            get
            {
                return biterateControlListSelectIndex;
            }
            set
            {
                biterateControlListSelectIndex = value;
                this.RaisePropertyChanged(p => p.BiterateControlListSelectIndex);
            }
        }

        private int gopSizeListSelectIndex = -1;
        public int GopSizeListSelectIndex
        {
            get
            {
                return gopSizeListSelectIndex;
            }
            set
            {
                gopSizeListSelectIndex = value;
                this.RaisePropertyChanged(p => p.GopSizeListSelectIndex);
            }
        }
        #endregion

        #region Visibility

        /// <summary>
        /// With no initializer, each visibility field holds the Visibility enum's default member,
        /// Visible, so a list counts as shown until a caller hides it.
        /// </summary>
        private Visibility resolutionListVisibility;
        public Visibility ResolutionListVisibility
        {
            get
            {
                return resolutionListVisibility;
            }
            set
            {
                resolutionListVisibility = value;
                this.RaisePropertyChanged(p => p.ResolutionListVisibility);
            }
        } 

        private Visibility qualityListVisibility;
        public Visibility QualityListVisibility
        {
            get
            {
                return qualityListVisibility;
            }
            set
            {
                qualityListVisibility = value;
                this.RaisePropertyChanged(p => p.QualityListVisibility);
            }
        } 

        private Visibility framerateListVisibility; 

        public Visibility FramerateListVisibility 
        { 
            get 
            { 
                return framerateListVisibility; 
            } 
            set 
            { 
                framerateListVisibility = value;
                this.RaisePropertyChanged(p => p.FramerateListVisibility);
            } 
        }

        private Visibility compresstionRatioListVisibility;
        public Visibility CompresstionRatioListVisibility
        {
            get
            {
                return compresstionRatioListVisibility;
            }
            set
            {
                compresstionRatioListVisibility = value;
                this.RaisePropertyChanged(p => p.CompresstionRatioListVisibility);
            }
        }

        /// <summary>
        /// Same default of Visible as the other visibility fields; any Visibility value is
        /// accepted.
        /// </summary>
        private Visibility bitrateListVisibility;
        public Visibility BitrateListVisibility
        {
            get
            {
                return bitrateListVisibility;
            }
            set
            {
                bitrateListVisibility = value;
                this.RaisePropertyChanged(p => p.BitrateListVisibility);
            }
        }

        private Visibility gopSizeListVisibility;
        public Visibility GopSizeListVisibility
        {
            get
            {
                return gopSizeListVisibility;
            }
            set
            {
                gopSizeListVisibility = value;
                this.RaisePropertyChanged(p => p.GopSizeListVisibility);
            }
        }
        #endregion

        #region Setting
        /// <summary>
        /// Current value for each setting, as plain text. These fields are separate from the
        /// ...ListItem strings, so setting ResolutionListItem leaves Resolution unchanged and the
        /// reverse.
        /// </summary>
        private string resolution;
        public string Resolution
        {

            get
            {
                return resolution;
            }
            set
            {
                resolution = value;
                this.RaisePropertyChanged(p => p.Resolution);
            }
        }

        /// <summary>
        /// Null until set; any string is accepted, including one absent from QualityList.
        /// </summary>
        private string quality;

        public string Quality 
        { 
            get 
            { 
                return quality; 
            } 
            set 
            { 
                quality = value;
                this.RaisePropertyChanged(p => p.Quality);
            } 
        }

        private string framerate; 

        public string Framerate 
        { 
            get 
            { 
                return framerate; 
            } 
            set 
            { 
                framerate = value;
                this.RaisePropertyChanged(p => p.Framerate);
            } 
        }

        private string compresstionRatio;
        public string CompresstionRatio
        {
            get
            {
                return compresstionRatio;
            }
            set
            {
                compresstionRatio = value;
                this.RaisePropertyChanged(p => p.CompresstionRatio);
            }
        }
        #endregion

        /// <summary>
        /// Has no option list, chosen item or index in this class; it is set directly as a string.
        /// </summary>
        private String codecType;
        public String CodecType 
        { 
            get 
            { 
                return codecType; 
            } 
            set 
            { 
                codecType = value;
                this.RaisePropertyChanged(p => p.CodecType);
            } 
        }

        /// <summary>
        /// Stored apart from BitrateControlListItem; neither is updated when the other changes.
        /// </summary>
        private String bitrateControl;
        public String BitrateControl 
        { 
            get 
            { 
                return bitrateControl; 
            } 
            set 
            { 
                bitrateControl = value;
                this.RaisePropertyChanged(p => p.BitrateControl);
            } 
        }

        /// <summary>
        /// Bitrate, DiskBitrate and CameraBitrate are three independent strings; none is computed
        /// from another or from BitrateListDictionary, so each must be set on its own.
        /// </summary>
        private String bitrate; 

        public String Bitrate 
        { 
            get 
            { 
                return bitrate; 
            } 
            set 
            { 
                bitrate = value;
                this.RaisePropertyChanged(p => p.Bitrate);
            } 
        }

        private String gopSize;
        public String GopSize 
        { 
            get 
            { 
                return gopSize; 
            } 
            set 
            { 
                gopSize = value;
                this.RaisePropertyChanged(p => p.GopSize);
            } 
        }

        private String diskBitrate;
        public String DiskBitrate 
        { 
            get 
            { 
                return diskBitrate; 
            } 
            set 
            { 
                diskBitrate = value;
                this.RaisePropertyChanged(p => p.DiskBitrate);
            } 
        }

        /// <summary>
        /// Without an access modifier a class member is private in C#, so only the FontWeightType
        /// property exposes it; it starts at FontWeights.Normal.
        /// </summary>
        FontWeight _FontWeightType = FontWeights.Normal;
        public FontWeight FontWeightType
        {
            get
            {
                return _FontWeightType;
            }
            set
            {
                _FontWeightType = value;
                this.RaisePropertyChanged(p => p.FontWeightType);
            }
        }

        private String cameraBitrate;
        public String CameraBitrate
        {
            get
            {
                return cameraBitrate;
            }
            set
            {
                cameraBitrate = value;
                this.RaisePropertyChanged(p => p.CameraBitrate);
            }
        }

        /// <summary>
        /// Unsigned and 0 by default; this class attaches no meaning to its values and accepts any
        /// of them.
        /// </summary>
        private uint profile_mode;
        public uint Profile_Mode
        {
            get
            {
                return profile_mode;
            }
            set
            {
                profile_mode = value;
                this.RaisePropertyChanged(p => p.Profile_Mode);
            }
        }

        /// <summary>
        /// Maps string keys to BitrateListPerResolution values; null until assigned, so readers
        /// must check for null before any lookup.
        /// </summary>
        private Dictionary<string, BitrateListPerResolution> bitrateListDictionary;
        public Dictionary<string, BitrateListPerResolution> BitrateListDictionary
        {
            get
            {
                return bitrateListDictionary;
            }
            // Unlike most setters here, this one stores the reference without calling
            // RaisePropertyChanged, and adding to or removing from the dictionary makes no call
            // either.
            set
            {
                bitrateListDictionary = value;
            }
        }
        /// <summary>
        /// Maps string keys to UInt32 values and is null until assigned. Reading a missing key
        /// through the indexer throws KeyNotFoundException, while TryGetValue reports the miss
        /// instead.
        /// </summary>
        private Dictionary<string, UInt32> maxFramerateListDictionary;
        public Dictionary<string,UInt32> MaxFramerateListDictionary
        {
            get
            {
                return maxFramerateListDictionary;
            }
            // Like the BitrateListDictionary setter, this only stores the reference and makes no
            // RaisePropertyChanged call.
            set
            {
                maxFramerateListDictionary = value;
            }
        }

        /// <summary>
        /// Starts at the ChangeType enum's default value. Like the other properties it is stored
        /// and passed to RaisePropertyChanged with no check of which values are allowed.
        /// </summary>
        private ChangeType changeTypes;
        public ChangeType ChangeTypes
        {
            get
            {
                return changeTypes;
            }
            set
            {
                changeTypes = value;
                this.RaisePropertyChanged(p => p.ChangeTypes);
            }
        }
    }
}
