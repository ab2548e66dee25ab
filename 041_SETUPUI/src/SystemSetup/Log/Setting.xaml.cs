/*
 * Provides a WPF user control for editing log settings: how many days logs are kept and which log
 * types are recorded. When the control loads, it reads the stored log setting and fills the Day
 * text and one boolean flag per log type from the stored bit mask. Check and uncheck events on the
 * checkboxes go through a shared routine that uses the sender's control name to pick the flag to
 * change. Apply accepts Day only if it is a whole number from 1 to 365. It then packs the flags
 * back into a bit mask and passes both to the log system. Each property setter raises
 * PropertyChanged so that subscribers see every change.
 */
#define TRACE
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using CommonClassLibrary;
using CommonClassLibrary.CommonWindow;
using LangLib_SL;
using SETUP_UI.Common.Enums;
using SETUP_UI.Common.Structs;
using SETUP_UI.SystemSetup.Setting;
using DataMan_SL;

namespace SETUP_UI.SystemSetup.Log
{
    public partial class Setting : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Read-only source of the stored log setting, obtained once at construction.
        /// SetInitLogDuration and SetFilterData read from it; nothing in this control writes to it.
        /// </summary>
        private SettingSystem setting = SettingSystem.Instance();
        /// <summary>
        /// Target of the saved setting; only btn_Apply_Click uses it, passing the validated day
        /// count and the packed filter mask.
        /// </summary>
        private LogSystem log = LogSystem.Instance();
        private string day;
        /// <summary>
        /// One flag per log type. SetFilterData fills them from the stored mask, SettingCheck
        /// updates them as boxes are ticked, and CheckTypeFiler packs them back into a mask on
        /// Apply.
        /// </summary>
        private bool isSystem;
        private bool isUser;
        private bool isBackup;
        private bool isMotion;
        private bool isAlarm;
        private bool isVideoLoss;
        private bool isRecording;
        private bool isIntelligentVideoAnalysis;
        private bool isAudioDetection;

        public Setting()
        {
            // Must run before the handlers below are attached, because it creates the named
            // checkboxes and button they refer to. The Loaded handler attached next is what reads
            // the stored values. WPF can raise Loaded again when the control re-enters the visual
            // tree, which reloads the stored setting and replaces any edits not yet applied.
            InitializeComponent();

            //画面の読み込みを行う
            this.Loaded += new RoutedEventHandler(Setting_Loaded);

            //各チェックボックスのイベント処理の設定
            this.cb_Alarm.Checked += new RoutedEventHandler(cb_Checked);
            this.cb_Backup.Checked += new RoutedEventHandler(cb_Checked);
            this.cb_IntelligetVideo.Checked += new RoutedEventHandler(cb_Checked);
            this.cb_Motion.Checked += new RoutedEventHandler(cb_Checked);
            this.cb_Recording.Checked += new RoutedEventHandler(cb_Checked);
            this.cb_System.Checked += new RoutedEventHandler(cb_Checked);
            this.cb_User.Checked += new RoutedEventHandler(cb_Checked);
            this.cb_VideoLoss.Checked += new RoutedEventHandler(cb_Checked);

            // Checked and Unchecked both route into SettingCheck, with mode 1 or 0, so a single
            // switch on the control name serves both directions.
            this.cb_Alarm.Unchecked += new RoutedEventHandler(cb_Unchecked);
            this.cb_Backup.Unchecked += new RoutedEventHandler(cb_Unchecked);
            this.cb_IntelligetVideo.Unchecked += new RoutedEventHandler(cb_Unchecked);
            this.cb_Motion.Unchecked += new RoutedEventHandler(cb_Unchecked);
            this.cb_Recording.Unchecked += new RoutedEventHandler(cb_Unchecked);
            this.cb_System.Unchecked += new RoutedEventHandler(cb_Unchecked);
            this.cb_User.Unchecked += new RoutedEventHandler(cb_Unchecked);
            this.cb_VideoLoss.Unchecked += new RoutedEventHandler(cb_Unchecked);

            //各ボタンのイベント処理を設定
            this.btn_Apply.Click += new RoutedEventHandler(btn_Apply_Click);
            
            //言語データを読み込む
            SetLanguage();
        }

        /// <summary>
        /// Kept as text, so it holds whatever was entered until btn_Apply_Click parses and
        /// range-checks it.
        /// </summary>
        public string Day
        {
            set
            {
                //画面に表示するログの保存期間を更新する
                day = value;
                // The notification is raised on every set, even when the new value equals the old
                // one.
                RaisePropertyChanged("Day");
            }
            get
            {
                return day;
            }
        }

        public bool IsSystem
        {
            set
            {
                //画面に表示するチェックボックスの「システム」の状態を更新する
                isSystem = value;
                RaisePropertyChanged("IsSystem");
            }
            get
            {
                return isSystem;
            }
        }

        public bool IsUser
        {
            set
            {
                //画面に表示するチェックボックスの「ユーザー」の状態を更新する
                isUser = value;
                RaisePropertyChanged("IsUser");
            }
            get
            {
                return isUser;
            }
        }

        public bool IsBackup
        {
            set
            {
                //画面に表示するチェックボックスの「バックアップ」の状態を更新する
                isBackup = value;
                RaisePropertyChanged("IsBackup");
            }
            get
            {
                return isBackup;
            }
        }

        public bool IsMotion
        {
            set
            {
                //画面に表示するチェックボックスの「モーション」の状態を更新する
                isMotion = value;
                RaisePropertyChanged("IsMotion");
            }
            get
            {
                return isMotion;
            }
        }

        public bool IsAlarm
        {
            set
            {
                //画面に表示するチェックボックスの「アラーム」の状態を更新する
                isAlarm = value;
                RaisePropertyChanged("IsAlarm");
            }
            get
            {
                return isAlarm;
            }
        }

        public bool IsVideoLoss
        {
            set
            {
                //画面に表示するチェックボックスの「ビデオロス」の状態を更新する
                isVideoLoss = value;
                RaisePropertyChanged("IsVideoLoss");
            }
            get
            {
                return isVideoLoss;
            }
        }

        public bool IsRecording
        {
            set
            {
                //画面に表示するチェックボックスの「録画」の状態を更新する
                isRecording = value;
                RaisePropertyChanged("IsRecording");
            }
            get
            {
                return isRecording;
            }
        }

        public bool IsIntelligentVideoAnalysis
        {
            set
            {
                //画面に表示するチェックボックスの「知能型ビデオ分析」の状態を更新する
                isIntelligentVideoAnalysis = value;
                RaisePropertyChanged("IsIntelligentVideoAnalysis");
            }
            get
            {
                return isIntelligentVideoAnalysis;
            }
        }

        public bool IsAudioDetection
        {
            set
            {
                //画面に表示するチェックボックスの「オーディオ」の状態を更新する
                isAudioDetection = value;
                RaisePropertyChanged("IsAudioDetection");
            }
            get
            {
                return isAudioDetection;
            }
        }

        #region 共通関数

        /// <summary>
        /// システム設定情報を呼び出してログ設定のログ保存期間を取得して画面に表示する
        /// </summary>
        public void SetInitLogDuration()
        {
            //システム設定情報を呼び出す
            SystemSetting getLogSetting = setting.GetLogSetting();
            //画面に表示するログの保存期間を格納
            Day = getLogSetting.save_log_duration.ToString();
        }

        /// <summary>
        /// システム設定情報を呼び出してログ設定のログ保存期間とフィルター設定を画面に表示する
        /// </summary>
        public void SetFilterData()
        {
            //ログ保存期間の情報を呼び出して画面に表示する
            SetInitLogDuration();
            //システム設定情報を呼び出す
            SystemSetting getLogSetting = setting.GetLogSetting();
            //ログ保存期間のフィルタ条件を格納
            LogFilter getFilter = (LogFilter)getLogSetting.save_log_type;
            //フィルタ条件の「システム」を分析し、画面にチェックボックスを設定
            if ((getFilter & LogFilter.LOG_SYSTEM) == 0)
            {
                // A flag is set when its bit in the stored save_log_type mask is non-zero. For
                // example, a mask holding only LOG_SYSTEM and LOG_ALARM checks System and Alarm
                // and clears the other seven flags. The stored setting is fetched twice in this
                // method, once inside SetInitLogDuration and once here.
                IsSystem = false;
            }
            else
            {
                IsSystem = true;
            }
            //フィルタ条件の「ユーザー」を分析し、画面にチェックボックスを設定
            if ((getFilter & LogFilter.LOG_USER) == 0)
            {
                IsUser = false;
            }
            else
            {
                IsUser = true;
            }
            //フィルタ条件の「バックアップ」を分析し、画面にチェックボックスを設定
            if ((getFilter & LogFilter.LOG_BACKUP) == 0)
            {
                IsBackup = false;
            }
            else
            {
                IsBackup = true;
            }
            //フィルタ条件の「録画」を分析し、画面にチェックボックスを設定
            if ((getFilter & LogFilter.LOG_RECORD) == 0)
            {
                IsRecording = false;
            }
            else
            {
                IsRecording = true;
            }
            //フィルタ条件の「モーション」を分析し、画面にチェックボックスを設定
            if ((getFilter & LogFilter.LOG_MOTION) == 0)
            {
                IsMotion = false;
            }
            else
            {
                IsMotion = true;
            }
            //フィルタ条件の「アラーム」を分析し、画面にチェックボックスを設定
            if ((getFilter & LogFilter.LOG_ALARM) == 0)
            {
                IsAlarm = false;
            }
            else
            {
                IsAlarm = true;
            }
            //フィルタ条件の「ビデオロス」を分析し、画面にチェックボックスを設定
            if ((getFilter & LogFilter.LOG_VIDEOLOSS) == 0)
            {
                IsVideoLoss = false;
            }
            else
            {
                IsVideoLoss = true;
            }
            //フィルタ条件の「知能型ビデオ分析」を分析し、画面にチェックボックスを設定
            if ((getFilter & LogFilter.LOG_IV) == 0)
            {
                IsIntelligentVideoAnalysis = false;
            }
            else
            {
                IsIntelligentVideoAnalysis = true;
            }
            //フィルタ条件の「オーディオ」を分析し、画面にチェックボックスを設定
            if ((getFilter & LogFilter.LOG_AUDIO) == 0)
            {
                IsAudioDetection = false;
            }
            else
            {
                // All nine flags are assigned unconditionally, so each load raises nine
                // PropertyChanged notifications after the one for Day.
                IsAudioDetection = true;
            }
        }
        #endregion

        #region CheckTypeFiler Function
        /// <summary>
        /// 画面のチェックボックスを分析してフィルタ設定を返す
        /// </summary>
        /// <returns>フィルタ設定</returns>
        private UInt32 CheckTypeFiler()
        {
            //フィルタ条件を格納する変数
            UInt32 typeCheck = 0;
            //「システム」のチェック状態を判断する
            if (IsSystem)
            {
                // Each log type adds a distinct power of two, so the sum equals a bitwise OR and
                // the order of these tests does not matter. The values are System 1, Motion 4,
                // Alarm 8, Video Loss 16, Backup 32, User 128, Intelligent Video Analysis 256,
                // Recording 512 and Audio 1024; 2 and 64 are never produced.
                typeCheck++;
            }
            //「バックアップ」のチェック状態を判断する
            if (IsBackup)
            {
                typeCheck = typeCheck + 32;
            }
            //「アラーム」のチェック状態を判断する
            if (IsAlarm)
            {
                typeCheck = typeCheck + 8;
            }
            //「録画」のチェック状態を判断する
            if (IsRecording)
            {
                typeCheck = typeCheck + 512;
            }
            //「ユーザー」のチェック状態を判断する
            if (IsUser)
            {
                typeCheck = typeCheck + 128;
            }
            //「モーション」のチェック状態を判断する
            if (IsMotion)
            {
                typeCheck = typeCheck + 4;
            }
            //「ビデオロス」のチェック状態を判断する
            if (IsVideoLoss)
            {
                typeCheck = typeCheck + 16;
            }
            //「知能型ビデオ分析」のチェック状態を判断する
            if (IsIntelligentVideoAnalysis)
            {
                typeCheck = typeCheck + 256;
            }
            //「オーディオ」のチェック状態を判断する
            if (IsAudioDetection)
            {
                typeCheck = typeCheck + 1024;
            }

            // Example: with System, Alarm and Recording checked the result is 1 + 8 + 512 = 521;
            // with nothing checked it is 0.
            return typeCheck;
        }
        #endregion

        #region SettingCheck Function
        /// <summary>
        /// チェックボックスの操作を行う
        /// </summary>
        /// <param name="sender">チェックボックスにバインドするもの</param>
        /// <param name="mode">状態</param>
        private void SettingCheck(Object sender, int mode)
        {
            //チェックボックスのインスタンスを取得する
            CheckBox checkBoxControl = sender as CheckBox;
            //チェックボックスの名称を取得する
            switch (checkBoxControl.Name)
            {
                // Any control whose name is not listed leaves every flag untouched. The cases
                // depend on the control names matching these strings exactly, so renaming a
                // checkbox stops it from updating its flag without any error. A sender that is not
                // a CheckBox yields null from the cast above, and reading Name on it throws.
                default:
                    return;
                case "cb_System":   //「システム」のチェックボックスを処理する
                    // Mode 1 comes from cb_Checked and sets the flag; any other value, including 0
                    // from cb_Unchecked, clears it. The same pattern repeats in every case below.
                    if (mode == 1)
                    {
                        this.IsSystem = true;
                    }
                    else
                    {
                        this.IsSystem = false;
                    }
                    break;
                case "cb_User":     //「ユーザー」のチェックボックスを処理する
                    if (mode == 1)
                    {
                        this.IsUser = true;
                    }
                    else
                    {
                        this.IsUser = false;
                    }
                    break;
                case "cb_Backup":       //「バックアップ」のチェックボックスを処理する
                    if (mode == 1)
                    {
                        this.IsBackup = true;
                    }
                    else
                    {
                        this.IsBackup = false;
                    }
                    break;
                case "cb_Recording":    //「録画」のチェックボックスを処理する
                    if (mode == 1)
                    {
                        this.IsRecording = true;
                    }
                    else
                    {
                        this.IsRecording = false;
                    }
                    break;
                case "cb_Motion":       //「モーション」のチェックボックスを処理する
                    if (mode == 1)
                    {
                        this.IsMotion = true;
                    }
                    else
                    {
                        this.IsMotion = false;
                    }
                    break;
                case "cb_Alarm":    //「アラーム」のチェックボックスを処理する
                    if (mode == 1)
                    {
                        this.IsAlarm = true;
                    }
                    else
                    {
                        this.IsAlarm = false;
                    }
                    break;
                case "cb_VideoLoss":    //「ビデオロス」のチェックボックスを処理する
                    if (mode == 1)
                    {
                        this.IsVideoLoss = true;
                    }
                    else
                    {
                        this.IsVideoLoss = false;
                    }
                    break;
                case "cb_IntelligetVideo":  //「知能型ビデオ分析」のチェックボックスを処理する
                    if (mode == 1)
                    {
                        this.IsIntelligentVideoAnalysis = true;
                    }
                    else
                    {
                        this.IsIntelligentVideoAnalysis = false;
                    }
                    break;
                case "cb_AudioDetection":   //「オーディオ」のチェックボックスを処理する
                    if (mode == 1)
                    {
                        this.IsAudioDetection = true;
                    }
                    else
                    {
                        this.IsAudioDetection = false;
                    }
                    break;
            }
        }
        #endregion

        #region 多言語対応
        /// <summary>
        /// 多言語対応の処理を行う
        /// </summary>
        public void SetLanguage()
        {
            //「日数」
            this.tb_Duration.Text = MultilingualOperation.GetTransText("Duration");
            //「日付」
            this.tb_Day.Text = MultilingualOperation.GetTransText("Day");
            //「システム」
            this.cb_System.Content = MultilingualOperation.GetTransText("System");
            //「ユーザー」
            this.cb_User.Content = MultilingualOperation.GetTransText("User");
            //「バックアップ」
            this.cb_Backup.Content = MultilingualOperation.GetTransText("Backup");
            //「録画」
            this.cb_Recording.Content = MultilingualOperation.GetTransText("Recording");
            //「モーション」
            this.cb_Motion.Content = MultilingualOperation.GetTransText("Motion");
            //「アラーム」
            this.cb_Alarm.Content = MultilingualOperation.GetTransText("Alarm");
            //「ビデオロス」
            this.cb_VideoLoss.Content = MultilingualOperation.GetTransText("Video Loss");
            //「知能型ビデオ分析」
            this.cb_IntelligetVideo.Content = MultilingualOperation.GetTransText("Intelligent Video Analysis");
            //「音声取る」
            this.cb_AudioDetection.Content = MultilingualOperation.GetTransText("Audio");
            //「保存法」
            this.btn_Apply.Content = MultilingualOperation.GetTransText("Apply");
        }
        #endregion

        #region チェックボックスのイベント処理

        /// <summary>
        /// 「システム」、「ユーザー」、「バックアップ」、「録画」、「モーション」、「アラーム」、「ビデオロス」、「知能型ビデオ分析」、「オーディオ」のチェックボックスはチェックされた時、その設定する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cb_Checked(object sender, RoutedEventArgs e)
        {
            //チェックボックスの処理モードを設定する
            SettingCheck(sender, 1);
        }

        /// <summary>
        /// 「システム」、「ユーザー」、「バックアップ」、「録画」、「モーション」、「アラーム」、「ビデオロス」、「知能型ビデオ分析」、「オーディオ」のチェックボックスはチェックされていない場合、その設定する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cb_Unchecked(object sender, RoutedEventArgs e)
        {
            //チェックボックスの処理モードを設定する
            SettingCheck(sender, 0);
        }
        #endregion

        #region ボタンのイベント処理

        /// <summary>
        /// 「保存法」ボタンで保存ボタンを処理する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_Apply_Click(object sender, RoutedEventArgs e)
        {
            //画面に表示した日数を保存する前に、その日数のタイプを処理する
            try
            {
                // A non-numeric entry, or one too large for an int, throws here and lands in the
                // catch block. Null text converts to 0, which then fails the range test.
                int tranDay = Convert.ToInt32(this.Day);
                // Out-of-range values raise the same exception so that every bad entry follows one
                // error path. For example, 0 and 400 are rejected, while 30 passes.
                if (tranDay < 1 || tranDay > 365)
                {
                    throw new Exception();
                }
            }
            catch
            {
                // Shows an information box with a single OK button stating the allowed range. The
                // return below ends the handler, so nothing is sent to the log system and the
                // entered text is left as it was.
                CommonWindow error = new CommonWindow();
                error.WindowTitle = MultilingualOperation.GetTransText("BribeNex ware");
                error.WindowContents = MultilingualOperation.GetTransText("The log duration ranges from 1 to 365.");
                error.WindowButtonType = ButtonType.OK;
                error.WindowType = WindowType.Information;
                error.Show();

                return;
            }

            //フィルタ状態を呼び出す
            UInt32 checkType = this.CheckTypeFiler();

            //システム設定情報を設定する
            ushort intDay = Convert.ToUInt16(this.Day);
            // Day has already passed the 1 to 365 check, so the ushort conversion above cannot
            // overflow. The mask is built from the current flags, not re-read from storage. For
            // example, Day "30" with System and User checked sends 30 and 129.
            log.LogSettingData(intDay, checkType);
        }
        #endregion

        #region 窓情報を更新

        /// <summary>
        /// 画面の読み込みを行う
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Setting_Loaded(object sender, RoutedEventArgs e)
        {
            //システム設定情報を呼び出してログ設定のログ保存期間とフィルター設定を画面に表示する
            SetFilterData();
        }
        #endregion

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Subscribers are notified through RaisePropertyChanged, which each property setter calls
        /// with its own property name.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// プロパティの変更通知
        /// </summary>
        /// <param name="propertyName">プロパティ名</param>
        public void RaisePropertyChanged(string propertyName)
        {
            // With no subscribers the event is null, so this check keeps the setters from invoking
            // a null delegate.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
