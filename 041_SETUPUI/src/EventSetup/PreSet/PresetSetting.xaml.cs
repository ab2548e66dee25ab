using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace SETUP_UI.EventSetup.PreSet
{
    /// <summary>
    /// 이벤트에 발생에 따른 연동 기능
    /// Preset 연동 설정 화면        
    /// </summary>
    public partial class PresetSetting : UserControl
    {
        /// <summary>
        /// Preset 설정값이 변경되었을 때 발생하는 Delegate
        /// </summary>
        public delegate void PresetChangedHandler(int preset);

        /// <summary>
        /// Preset 설정값이 변경되었을 때 발생하는 이벤트
        /// </summary>
        public event PresetChangedHandler PresetChanged;

        /// <summary>
        /// ctor
        /// </summary>
        public PresetSetting()
        {
            // InitializeComponent must run first so the named controls exist before handlers are
            // attached.
            InitializeComponent();

            // Preset 영역의 키보드 입력
            tbPreset.KeyDown += new KeyEventHandler(tbPreset_KeyDown);
            // Preset 영역의 값 변경
            tbPreset.TextChanged += new TextChangedEventHandler(tbPreset_TextChanged);
            // Preset List 영역의 선택 변경
            lbPreset.SelectionChanged += new SelectionChangedEventHandler(lbPreset_SelectionChanged);

            // Labels are set once here. Call SetLanguage again after a language switch.
            SetLanguage();
        }

        /// <summary>
        /// UI string display 
        /// </summary>
        public void SetLanguage()
        {
            tbkCameraName.Text = LangLib_SL.MultilingualOperation.GetTransText("Camera Name");
            tbkAlarmName.Text = LangLib_SL.MultilingualOperation.GetTransText("Alarm");
            tbkPreset.Text = LangLib_SL.MultilingualOperation.GetTransText("Preset");
            tbkPresetList.Text = LangLib_SL.MultilingualOperation.GetTransText("List");
        }

        /// <summary>
        /// Preset 영역의 값이 변경될 때 값의 범위를 0~999까지로 제한한다.
        /// </summary>
        private void tbPreset_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Empty text counts as 0, which means no preset.
            int iValue = 0;
            
            // 입력된 값을 정수로 변환
            if (tbPreset.Text.Length > 0)
            {
                // tbPreset is a DigitTextBox with MaxLength 3, so the text is normally at most
                // three digits. Text that isn't numeric would throw FormatException here.
                iValue = Convert.ToInt32(tbPreset.Text);
            }

            // 0보다 값이 작거나 같을 경우
            if (iValue <= 0)
            {
                // Setting Text raises TextChanged again with empty text. That pass yields 0 again
                // and ends, so PresetChanged(0) is raised twice.
                iValue = 0;

                // 입력된 값 초기화
                tbPreset.Text = "";
            }
            // 999보다 값이 크거나 같을 경우
            else if (iValue >= 1000)
            {
                // A valid preset is 1..999. Values of 1000 or more are clamped, e.g. 1234 becomes
                // 999, and the new text re-raises TextChanged once.
                iValue = 999;
                // IndexOf below compares a boxed int against the list items. A value not in the
                // list gives -1 and clears the list selection.
                tbPreset.Text = iValue.ToString();
            }

            // 우측 Preset List에서 해당 Preset Index 선택(표시)
            lbPreset.SelectedIndex = lbPreset.Items.IndexOf(iValue);

            // 값이 변경되었으므로 이벤트 전송
            if (PresetChanged != null)
            {
                // 설정 페이지
                PresetChanged(iValue);
            }
        }

        /// <summary>
        /// Preset List의 선택이 바뀔 때 좌측 Preset 컨트롤에도 변경 값 변경
        /// </summary>
        private void lbPreset_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // 정상적인 선택일 경우
            if (lbPreset.SelectedIndex > -1)
            {
                // 선택된 값으로 텍스트 변경
                tbPreset.Text = lbPreset.Items[lbPreset.SelectedIndex].ToString();
            }

            // 입력된 값을 Convert
            if (tbPreset.Text.Length > 0)
            {
                Convert.ToInt32(tbPreset.Text);
            }
        }

        /// <summary>
        /// 페이지 설정 시 현재 액션 대상(카메라, 알람), 현재 설정된 Preset 값 처리
        /// </summary>
        public void SetPage(string cameraName, string alarmName, string preset, List<int> PresetList)
        {
            // UI 상에 액션 대상(카메라, 알람) 설정
            tbCameraName.Text = cameraName;
            // Setting tbPreset.Text next raises TextChanged, so SetPage also fires PresetChanged
            // with the given preset.
            tbAlarmName.Text = alarmName;
            // Preset Value 설정
            tbPreset.Text = preset; 
            // Preset List 설정
            lbPreset.ItemsSource = PresetList;
        }

        /// <summary>
        /// Preset Input 영역의 키보드 입력을 처리한다. 숫자만 입력할 수 있는 영역이다.
        /// </summary>
        private void tbPreset_KeyDown(object sender, KeyEventArgs e)
        {
            // 숫자 0 ~ 9 까지의 경우 입력 가능
            bool isNum = e.Key >= Key.D0 && e.Key <= Key.D9;
            // 숫자 키패드의 경우에 입력 가능.
            bool isDigit = e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9 &&  e.Key != Key.Decimal;           

            // 숫자가 아닐 경우 처리하지 않음
            e.Handled = !(isDigit || isNum);       
        }
    }
}
