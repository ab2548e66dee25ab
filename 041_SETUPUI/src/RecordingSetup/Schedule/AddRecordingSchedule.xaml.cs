/*
 * Dialog that collects a schedule name and description and asks the MainSystem data layer to
 * create a schedule object. ShowEx clears the inputs, subscribes to MainSystem.UIEvent and shows
 * the window, and the Closed handler removes that subscription again. The Add button and the Enter
 * key both pass through the single-quote check and then into AddSchedule, which sends the request
 * and does not wait for it. The outcome comes back through main_UIEvent, which either closes the
 * dialog or shows a duplicate-name error. Two separate flags keep each kind of error window from
 * opening twice.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using CommonClassLibrary.CommonWindow;

using DataMan;
using DataMan.Structs;
using DataMan.Utility;

using LangLib_SL;
using SETUP_UI.Common;
using SETUP_UI.Common.Main;

namespace SETUP_UI.RecordingSetup.Schedule
{
    public partial class AddRecordingSchedule : ChildWindow
    {
        /// <summary>
        /// Error Window가 2개 이상 발생하는것을 막기 위한 프로퍼티 
        /// </summary>
        private bool isOpenErrorWindow = false;

        /// <summary>
        /// Error Window가 2개 이상 발생하는것을 막기 위한 프로퍼티 
        /// </summary>
        private bool isOpenErrorWindow2 = false;

        /// <summary>
        /// Responses reach this dialog only between the subscription in ShowEx and the
        /// unsubscription in the Closed handler.
        /// </summary>
        private MainSystem main = MainSystem.Instance();

        /// <summary>
        /// Only the key and close handlers are attached here, so a dialog opened with plain Show()
        /// never receives create responses.
        /// </summary>
        public AddRecordingSchedule()
        {
            InitializeComponent();
            KeyDown += new KeyEventHandler(AddRecordingSchedule_KeyDown);
            this.Closed += new EventHandler(AddRecordingSchedule_Closed);
            SetLanguage();
        }

        /// <summary>
        /// 이벤트 핸들러 해제
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddRecordingSchedule_Closed(object sender, EventArgs e)
        {
            // A new delegate built over the same method and target compares equal, so this removes
            // the handler that ShowEx added.
            this.main.UIEvent -= new MainSystem.UIEventSink(main_UIEvent);
        }

        /// <summary>
        /// NAS에서 생성 완료되었을 경우 다이얼로그 창을 닫는다.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void main_UIEvent(object sender, UIEventArgs e)
        {
            // Response descriptions other than these two are ignored.
            switch (e.Description)
            {
                case UI_RESPONSE.ScheduleChange_OK:
                    // On a ChildWindow, setting DialogResult closes the window, which raises
                    // Closed and drops the UIEvent subscription.
                    this.DialogResult = true;
                    return;


                // 생성실패(중복된 이름)
                case UI_RESPONSE.CreateObject_DuplicateNamesNotAllowed:

                    // The window is built and wired on every duplicate response but is shown only
                    // when no earlier one is open. Its Closed handler clears isOpenErrorWindow2
                    // and selects the name so it can be retyped.
                    CommonWindow window = new CommonWindow();
                    window.WindowTitle = MultilingualOperation.GetTransText("BribeNex ware");
                    window.WindowContents = MultilingualOperation.GetTransText("Failed to add an item.") + MultilingualOperation.GetTransText("The same item name already exists.");
                    window.WindowButtonType = ButtonType.OK;
                    window.WindowType = WindowType.Error;
                    window.Closed += (sender2, e2) =>
                    {
                        tbxName.Focus();
                        tbxName.SelectAll();
                        this.isOpenErrorWindow2 = false;
                    };

                    if (!this.isOpenErrorWindow2)
                    {
                        window.Show();
                        this.isOpenErrorWindow2 = true;
                    }
                    return;
            }
        }

        /// <summary>
        /// Runs from the constructor and can be called again to relabel the title, both labels and
        /// both buttons with the current translations.
        /// </summary>
        public void SetLanguage()
        {
            this.Title = MultilingualOperation.GetTransText("Add Schedule");
            this.tbName.Text = MultilingualOperation.GetTransText("Name");
            this.tbDescription.Text = MultilingualOperation.GetTransText("Description");
            this.btnAdd.Content = MultilingualOperation.GetTransText("Add");
            this.btnCancel.Content = MultilingualOperation.GetTransText("Close");
        }

        /// <summary>
        /// Key Down 이벤트. Enter이면 Add
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddRecordingSchedule_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter submits from any focused control. This path goes through the same single-quote
            // check as the Add button.
            if (e.Key == Key.Enter) // Enter
            {
                // This commits a bound TextBox or PasswordBox value to its source before
                // submitting, so the source matches what was typed even though focus never left
                // the box.
                if (e.OriginalSource is TextBox)
                {
                    TextBox tb = e.OriginalSource as TextBox;
                    System.Windows.Data.BindingExpression exp = tb.GetBindingExpression(TextBox.TextProperty);
                    if (exp != null)
                    {
                        exp.UpdateSource();
                    }
                }
                else if (e.OriginalSource is PasswordBox)
                {
                    PasswordBox tb_ = e.OriginalSource as PasswordBox;
                    System.Windows.Data.BindingExpression exp = tb_.GetBindingExpression(PasswordBox.PasswordProperty);
                    if (exp != null)
                    {
                        exp.UpdateSource();
                    }
                }

                // The handler uses neither argument, so passing null event args has no effect.
                btnAdd_Click(btnAdd, null);
            }
        }

        /// <summary>
        /// 이름이 비어있지 않다면 UI에서 NAS로 스케줄 생성 요청을 보낸다.
        /// 비어있다면 에러메세지를 띄운다.
        /// </summary>
        private void AddSchedule()
        {
            MainSystem dataObject = MainSystem.Instance();
            string name = string.Empty;
            string description = string.Empty;

            name = tbxName.Text;
            description = tbxDescription.Text;

            // 이름이 비어있으면 에러창을 띄운다.
            if (name != string.Empty)
            {
                // Only an exactly empty name is rejected, so a name made only of spaces is sent.
                // Both strings are stored in the struct as converted byte data.
                VNP_SCHEDULE vnp_schedule = new VNP_SCHEDULE();
                vnp_schedule.name = ObjectByteArrayConverter.StringToByte(name);
                vnp_schedule.description = ObjectByteArrayConverter.StringToByte(description);
                vnp_schedule.line_count_1 = 1;
                vnp_schedule.line_count_2 = 1;
                vnp_schedule.line_count_3 = 1;
                vnp_schedule.line_count_4 = 1;
                vnp_schedule.line_count_5 = 1;
                vnp_schedule.line_count_6 = 1;
                vnp_schedule.line_count_7 = 1;
                vnp_schedule.line_count_8 = 1;
                vnp_schedule.type = 17;
                vnp_schedule.parent_l_uid = 2;
                vnp_schedule.depth_l = 0;
                // The size field records the struct's marshalled byte length, computed from its
                // layout at run time.
                vnp_schedule.size = (uint)Marshal.SizeOf(typeof(VNP_SCHEDULE));

                // A duplicate-name rejection is not returned here; it arrives later as a UIEvent
                // that main_UIEvent handles.
                dataObject.DataManObj.RequestCreateObject<VNP_SCHEDULE>(2, vnp_schedule, 12);
            }
            else
            {
                // This uses the same open-once guard as the duplicate case but with its own flag.
                // On close, the caret moves to the end of the name instead of selecting the name.
                CommonWindow window = new CommonWindow();
                window.WindowTitle = MultilingualOperation.GetTransText("BribeNex ware");
                window.WindowContents = MultilingualOperation.GetTransText("You must enter a name.");
                window.WindowButtonType = ButtonType.OK;
                window.WindowType = WindowType.Error;

                window.Closed += (sender2, e2) =>
                {
                    tbxName.Focus();
                    tbxName.SelectionStart = tbxName.Text.Length;
                    this.isOpenErrorWindow = false;
                };

                // 에러창이 안 열려있으면 연다. / 에러창 2개이상 띄우지 않기
                if (!this.isOpenErrorWindow)
                {
                    window.Show();
                    this.isOpenErrorWindow = true;
                }
            }
        }

        /// <summary>
        /// OK 버튼 클릭 이벤트. CreateObject함수 호출
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // 단따옴표 거르기
            if (this.tbxName.Text.Contains("'"))
            {
                // The name is checked before the description, so only the first offending field is
                // reported and focused. These error windows have no open-once flag.
                WindowManager.ShowErrWindow(new SelectedChildWindowExResultEventHandler((sender2, e2) =>
                {
                    tbxName.Focus();
                    tbxName.SelectAll();
                }), MultilingualOperation.GetTransText("Can not use the single quotation mark(')."));
            }
            else if (this.tbxDescription.Text.Contains("'"))
            {
                WindowManager.ShowErrWindow(new SelectedChildWindowExResultEventHandler((sender2, e2) =>
                {
                    tbxDescription.Focus();
                    tbxDescription.SelectAll();
                }), MultilingualOperation.GetTransText("Can not use the single quotation mark(')."));
            }
            else
            {
                // The dialog stays open until the recorder response closes it in main_UIEvent.
                AddSchedule();
            }
        }

        /// <summary>
        /// Cancel 버튼 클릭 이벤트. Cancel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Closes the dialog without sending anything; the Closed handler then unsubscribes
            // from UIEvent.
            DialogResult = false;
        }

        public void ShowEx()
        {
            // Each call adds one subscription and blanks both boxes, so a reused dialog starts
            // empty. Call this instead of Show so that create responses are received.
            this.main.UIEvent += new MainSystem.UIEventSink(main_UIEvent);
            tbxName.Text = string.Empty;
            tbxDescription.Text = string.Empty;
            Show();
        }
    }
}
