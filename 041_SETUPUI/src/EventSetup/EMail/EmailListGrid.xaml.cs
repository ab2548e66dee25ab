/*
 * Shows the e-mail entries in a data grid and keeps that grid in step with EmailSystem and
 * MainSystem. EmailList rebuilds every row from EmailSystem.EmailListData. Add and delete requests
 * go to EmailSystem, but the grid only changes when MainSystem reports EmailCreate_OK,
 * EmailDelete_OK or EmailChange_OK through UIEvent. OpenPage subscribes to UIEvent and ClosePage
 * removes that subscription. preUid holds the uid of the selected row; it is used to restore the
 * selection after a reload and to give listeners both the new and the previous uid. After reloads
 * and deletes, the row count is passed to DataCountCheckCount subscribers.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DataMan.Structs;
using ScheduleClassLibrary.Structs;
using SETUP_UI.Common;
using SETUP_UI.Common.ControlPanel;
using SETUP_UI.Common.Main;
using SETUP_UI.Common.Structs;
using System.Windows.Browser;

namespace SETUP_UI.EventSetup.EMail
{
    /// <summary>
    /// 이메일 목록을 출력 하는 부분
    /// </summary>
    public partial class EmailListGrid : UserControl
    {
        #region [이벤트 선언]

        /// <summary>
        /// Control영역에서 선택 한 Event 콜 백
        /// </summary>
        public event ChangedEmailSelectItemEventHandler ChangedEmailSelectItem;

        /// <summary>
        /// Receives the current number of grid rows after the list is rebuilt, after a row is added
        /// or removed, or after the delete dialog closes.
        /// </summary>
        public event DataCountCheckCountEventHandler DataCountCheckCount;

        #endregion

        /// <summary>
        /// Both systems are taken from their Instance() accessors, so this control works on the
        /// same shared objects as the rest of the UI.
        /// </summary>
        MainSystem mainSystem = MainSystem.Instance();
        EmailSystem emailSystem = EmailSystem.Instance();
        /// <summary>
        /// Uid of the currently selected e-mail entry, with 0 meaning nothing is selected. The
        /// selection handler overwrites it, and SelectItem sets it directly.
        /// </summary>
        uint preUid = 0;

        #region [ Method ]

        #region [ Constructor ]

        /// <summary>
        /// 생성자
        /// </summary>
        public EmailListGrid()
        {
            InitializeComponent();

            // Handlers are attached once here, so they stay active for the life of the control.
            // The UIEvent subscription is different and is tied to OpenPage/ClosePage.
            dg_EmailListGrid.SelectionChanged += new SelectionChangedEventHandler(dg_EmailListGrid_SelectionChanged);
            btn_ADD.Click +=new RoutedEventHandler(btn_ADD_Click);
            btn_Delete.Click +=new RoutedEventHandler(btn_Delete_Click);
            SetLanguage();
        }

        #endregion

        #region [ 언어 설정 ]
        public void SetLanguage()
        {
            // Columns are addressed by position, so the first two grid columns must stay the
            // number column and the name column.
            dg_EmailListGrid.Columns[0].Header = LangLib_SL.MultilingualOperation.GetTransText("No.");
            dg_EmailListGrid.Columns[1].Header = LangLib_SL.MultilingualOperation.GetTransText("Name");
            this.btn_ADD.Content = LangLib_SL.MultilingualOperation.GetTransText("Add");
            this.btn_Delete.Content = LangLib_SL.MultilingualOperation.GetTransText("Delete");
        }
        #endregion

        #region [ Data Setting ]
        /// <summary>
        /// 어떠한 다른 페이지에서 환경설정 페이지로 이동하였을 때 생성할 내용을 담은 Method.
        /// </summary>
        public void OpenPage()
        {
            // From here on, MainSystem responses drive AddEmail, DeleteEmail and UpdateEmail until
            // ClosePage removes this handler.
            mainSystem.UIEvent += new MainSystem.UIEventSink(main_UIEvent);

            // The index is read before EmailList replaces ItemsSource, so the old position is
            // still known after the rows are rebuilt.
            int selectIndex = dg_EmailListGrid.SelectedIndex;

            EmailList();

            //이메일 추가가 몇건이라도 있으면 선택
            ObservableCollection<EmailSource> source = dg_EmailListGrid.ItemsSource as ObservableCollection<EmailSource>;
            if (source.Count > 0)
            {
                // A nonzero preUid means an entry was selected before. The code tries to select
                // that same entry again by uid rather than by position.
                if (this.preUid!=0)
                {   
                    EmailSource client = source.Where(obj => obj.EmailUid == this.preUid).FirstOrDefault();

                    if (client == null)
                    {
                        // If the entry is gone, the old index is kept but clamped to the last row.
                        // For example, index 4 with only 3 rows left becomes index 2.
                        if (selectIndex >= source.Count)
                        {
                            selectIndex = source.Count - 1;
                        }
                        // preUid is taken from the row at the restored index, so the event raised
                        // below reports the entry that is now selected.
                        preUid = source[selectIndex].EmailUid;
                        dg_EmailListGrid.SelectedIndex = selectIndex;
                    }
                    else
                    {
                        // The entry still exists, so its new position in the rebuilt list is
                        // selected even if it has moved.
                        dg_EmailListGrid.SelectedIndex = source.IndexOf(client);
                    }
                    
                }
                else
                {
                    // With no previous selection, the first row is selected. Setting SelectedIndex
                    // can raise SelectionChanged, which updates preUid and notifies listeners on
                    // its own.
                    dg_EmailListGrid.SelectedIndex = 0;
                }

                // Listeners are told the current preUid with PreEmailUid 0. They get this even if
                // the selected uid did not change.
                ChangedEmailSelectItem(this, new ChangedEmailSelectItemEventArg()
                {
                    EmailUid = preUid,
                    PreEmailUid = 0
                });
            
            }
            #region [ 시스템 상태창 ]

            if (DataCountCheckCount != null)
            {
                ObservableCollection<EmailSource> collection = dg_EmailListGrid.ItemsSource as ObservableCollection<EmailSource>;

                DataCountCheckCountEventArg cameraCount = new DataCountCheckCountEventArg();

                // The as-cast yields null if ItemsSource is not this collection type, and then 0
                // is reported.
                cameraCount.DataCount = (collection == null) ? 0 : collection.Count;

                DataCountCheckCount(this, cameraCount);

            }

            #endregion
        }

        /// <summary>
        /// 다른 페이지로 이동하거나 우측 창 길이조절을 했을 때 생성할 내용을 담은 Method.
        /// </summary>
        public void ClosePage()
        {

            // Removing a new delegate built from the same method and target detaches the handler
            // that OpenPage added.
            mainSystem.UIEvent -= new MainSystem.UIEventSink(main_UIEvent);
        }
        #endregion

        #region [ EMailList ]

        /// <summary>
        /// 이메일 리스트 출력
        /// </summary>
        public void EmailList()
        {
            // A fresh collection is built on every call, so the grid is always fully replaced
            // rather than patched.
            ObservableCollection<EmailSource> emailSource = new ObservableCollection<EmailSource>();

            List<VNP_EMAIL> emailList = new List<VNP_EMAIL>();

            emailSystem.EmailListData(ref emailList);

            // Row numbers start at 1 and follow the order EmailListData returns. With three
            // entries, the "No." column shows 1, 2, 3.
            int idx = 1;

            if (0 != emailList.Count)
            {
                foreach (VNP_EMAIL emailListdata in emailList)
                {
                    EmailSource email = new EmailSource();

                    email.EmailIndex = idx;
                    // Names arrive as byte arrays in VNP_EMAIL and are converted to strings for
                    // display and for the name comparisons further down.
                    email.EmailName = DataMan.Utility.ObjectByteArrayConverter.ByteArrayToString(emailListdata.name);
                    email.EmailUid = emailListdata.uid;
                    emailSource.Add(email);
                    idx++;
                }
            }

            // Replacing ItemsSource drops the current grid selection. Callers that care read
            // SelectedIndex beforehand and set it again afterwards.
            dg_EmailListGrid.ItemsSource = emailSource;

            #region [ 시스템 상태창 ]

            // The count is only computed when someone has subscribed to DataCountCheckCount.
            if(DataCountCheckCount!=null)
			{
				ObservableCollection<EmailSource> collection = dg_EmailListGrid.ItemsSource as ObservableCollection<EmailSource>;

				DataCountCheckCountEventArg countEmail = new DataCountCheckCountEventArg();

				countEmail.DataCount = (collection == null) ? 0 : collection.Count;

				DataCountCheckCount(this, countEmail);

			}

            #endregion
        }

        /// <summary>
        /// Returns true when no row has this name, or when the only row with it is the selected
        /// row, so an entry can keep its own name. Returns false when another row already uses the
        /// name, or when ItemsSource is not an EmailSource collection.
        /// </summary>
        public bool NameCheck(string name)
        {
            bool result = false;

            EmailSource selectItem = dg_EmailListGrid.SelectedItem as EmailSource;
            var list = dg_EmailListGrid.ItemsSource as ObservableCollection<EmailSource>;

            if (list != null)
            {
                // SingleOrDefault throws InvalidOperationException if two rows share the name.
                EmailSource data = list.Where(i => i.EmailName == name).SingleOrDefault();
                if (data != null)
                {
                    // A matching row is accepted only when it is the selected entry itself. For
                    // example, renaming entry 5 to its current name passes.
                    if (data.EmailUid != selectItem.EmailUid)
                    {
                        result = false;
                    }
                    else
                    {
                        result = true;
                    }
                }
                else
                {
                    result = true;
                }
            }

            return result;
        }
        #endregion

        #region [ Email List 다른 기능에서 수정 되었을때]

        /// <summary>
        /// 이메일 추가때
        /// </summary>
        /// <param name="mail">이메일추가VNP</param>
        public void AddEmail(VNP_BASE_UNIT mail)
        {
            // The list is reloaded from EmailSystem first, so the new entry appears in its
            // position there before it is selected.
            EmailList();

            ObservableCollection<EmailSource> source = dg_EmailListGrid.ItemsSource as ObservableCollection<EmailSource>;

            // First throws if mail.uid is not in the reloaded list, so the uid must already be
            // known to EmailSystem.
            EmailSource client = source.First(obj => obj.EmailUid == mail.uid);

            // Selecting the new row raises SelectionChanged, which moves preUid to the added entry
            // and notifies listeners.
            dg_EmailListGrid.SelectedIndex = source.IndexOf(client);

            if (DataCountCheckCount != null)
            {
                ObservableCollection<EmailSource> collection = dg_EmailListGrid.ItemsSource as ObservableCollection<EmailSource>;

                DataCountCheckCountEventArg cameraCount = new DataCountCheckCountEventArg();

                cameraCount.DataCount = (collection == null) ? 0 : collection.Count;

                DataCountCheckCount(this, cameraCount);

            }
        }

        /// <summary>
        /// 편집때
        /// </summary>
        public void UpdateEmail(VNP_BASE_UNIT mail)
        {

            // Editing only renames the matching row in place. Order, numbering and the selection
            // are left untouched.
            ObservableCollection<EmailSource> source = dg_EmailListGrid.ItemsSource as ObservableCollection<EmailSource>;
            if (source != null)
            {
                // The row is matched by uid. Only the name is refreshed from mail.
                EmailSource email = source.Where(i => i.EmailUid == mail.uid).SingleOrDefault();
                email.EmailName = DataMan.Utility.ObjectByteArrayConverter.ByteArrayToString(mail.name);
            }
        }

        /// <summary>
        /// 이메일 설정 정보에서 삭제되었을 때 삭제 된 UID는 삭제 호출 부분으로 부터 삭제 된 UID를 받는다.
        /// </summary>
        /// <param name="uid">삭제 된 UID</param>
        public void DeleteEmail(uint uid)
        {
            // The old index is captured before the reload so that the selection can stay at about
            // the same place.
            int selectIndex = dg_EmailListGrid.SelectedIndex;

            EmailList();


            ObservableCollection<EmailSource> source = dg_EmailListGrid.ItemsSource as ObservableCollection<EmailSource>;

            if (null == source)
            {
                dg_EmailListGrid.SelectedIndex = -1;

            }
            else if (source.Count <= selectIndex)
            {
                // If the deleted row was at or past the new end, the selection moves up one. For
                // example, index 2 in a list that now has 2 rows becomes 1, and index 0 with an
                // empty list becomes -1, which means no selection.
                dg_EmailListGrid.SelectedIndex = selectIndex - 1;
            }
            else
            {
                // Otherwise the same index is kept, so the row that moved into the deleted row's
                // place becomes selected.
                dg_EmailListGrid.SelectedIndex = selectIndex;
            }

            #region [ 시스템 상태창 ]

            if (DataCountCheckCount != null)
            {

                DataCountCheckCountEventArg Email = new DataCountCheckCountEventArg();

                Email.DataCount = (source == null) ? 0 : source.Count;

                DataCountCheckCount(this, Email);

            }

            #endregion
        }


        #endregion

        #endregion

        #region [ 이벤트 ]

        #region [ 선택 이벤트 ]

        /// <summary>
        /// 이메일 목록에서 선택했을 때 발생되는 이벤트 핸들러
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dg_EmailListGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Both a null SelectedItem (no selection) and a new row are handled below.
            EmailSource email = (EmailSource)dg_EmailListGrid.SelectedItem;
            // The old uid is saved before preUid is overwritten, so listeners receive both the
            // previous and the current entry.
            uint preEmailUID = this.preUid;
            if (email != null)
            {
                this.preUid = email.EmailUid;
            }
            else
            {
                this.preUid = 0;
            }

            if (ChangedEmailSelectItem != null)
            {
                // With no selection, EmailUid is 0. For example, moving from uid 7 to uid 9
                // reports EmailUid 9 and PreEmailUid 7.
                ChangedEmailSelectItem(this, new ChangedEmailSelectItemEventArg() { EmailUid = this.preUid ,PreEmailUid = preEmailUID});
            }
        }

        public void SelectItem(uint uid)
        {
            // preUid is set before the index changes. The handler then reads this uid as the
            // previous one, so the event it raises carries the same uid in EmailUid and
            // PreEmailUid.
            this.preUid = uid;

            ObservableCollection<EmailSource> source = dg_EmailListGrid.ItemsSource as ObservableCollection<EmailSource>;
            // First throws if uid is not in the current list.
            EmailSource item = source.First(obj => obj.EmailUid == preUid);
            dg_EmailListGrid.SelectedIndex = source.IndexOf(item);
        }
        #endregion

        #region [ 추가버튼 클릭 이벤트 ]
        /// <summary>
        /// 추가 버튼을 클릭해서 추가창으로 넘어가는 이벤트
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_ADD_Click(object sender, RoutedEventArgs e)
        {
            // The list is not changed here. The dialog asks for a name through EmailNameCheck, and
            // the new row arrives later through EmailCreate_OK.
            AddEmail add = new AddEmail();
            add.Show();

            add.EmailNameCheck += new EmailNameCheckEventHandler(addEmail_EmailNameCheck);

        }

        /// <summary>
        /// Checks a name entered in the add dialog. A name that is new and non-empty is sent to
        /// CreateEmail and closes the dialog. An empty name or an existing name shows a message,
        /// and the dialog stays open.
        /// </summary>
        void addEmail_EmailNameCheck(object sender, EmailNameCheckEventArg e)
        {
            ChildWindow child = sender as ChildWindow;

            if (child != null)
            {
                ObservableCollection<EmailSource> list = dg_EmailListGrid.ItemsSource as ObservableCollection<EmailSource>;
                // The name is compared exactly against the names currently shown. A name that
                // differs only in case counts as new.
                EmailSource data = list.Where(i => i.EmailName == e.EventEmailName).SingleOrDefault();
                if (data == null)
                {
                    // Only the empty string is rejected here. Names made of spaces pass this
                    // check.
                    if (e.EventEmailName != "")
                    {
                        emailSystem.CreateEmail(e.EventEmailName, e.EventEmailDescription);
                        // Setting DialogResult on the ChildWindow closes it. This only happens
                        // after the create request has been sent.
                        child.DialogResult = true;
                    }
                    else
                    {
                        CommonClassLibrary.CommonWindow.CommonWindow Commonwindow = new CommonClassLibrary.CommonWindow.CommonWindow()
                        {
                            WindowTitle = LangLib_SL.MultilingualOperation.GetTransText("BribeNex ware"),
                            WindowContents = LangLib_SL.MultilingualOperation.GetTransText("You must enter a name."),
                            WindowType = CommonClassLibrary.CommonWindow.WindowType.Ok,
                            WindowButtonType = CommonClassLibrary.CommonWindow.ButtonType.Ok,
                        };
                        Commonwindow.Show();
                    }
                }
                else
                {
                    CommonClassLibrary.CommonWindow.CommonWindow Commonwindow = new CommonClassLibrary.CommonWindow.CommonWindow()
                    {
                        WindowTitle = LangLib_SL.MultilingualOperation.GetTransText("BribeNex ware"),
                       WindowContents =LangLib_SL.MultilingualOperation.GetTransText("Failed to add an item.")+"\n"+LangLib_SL.MultilingualOperation.GetTransText("The same item name already exists."),
                        WindowType = CommonClassLibrary.CommonWindow.WindowType.Ok,
                        WindowButtonType = CommonClassLibrary.CommonWindow.ButtonType.Ok,
                    };
                    Commonwindow.Show();
                }
            }

        }
        #endregion

        #region [ 삭제 버튼 클릭 이벤트 ]
        /// <summary>
        /// 삭제 버튼 클릭 이벤트
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_Delete_Click(object sender, RoutedEventArgs e)
        {
            ObservableCollection<EmailSource> list = this.dg_EmailListGrid.ItemsSource as ObservableCollection<EmailSource>;
            // Nothing happens for an empty list. Otherwise the user must confirm before anything
            // is deleted.
            if (list.Count != 0)
            {

                CommonClassLibrary.CommonWindow.CommonWindow commonWindow = new CommonClassLibrary.CommonWindow.CommonWindow()
                {
                   WindowTitle = LangLib_SL.MultilingualOperation.GetTransText("BribeNex ware"),
                    WindowContents=LangLib_SL.MultilingualOperation.GetTransText("Are you sure you want to delete the selected item and all related information?"),
                    WindowType = CommonClassLibrary.CommonWindow.WindowType.OkCancle,
                    WindowButtonType = CommonClassLibrary.CommonWindow.ButtonType.OkCancle
                };

                commonWindow.Show();

                // The actual delete waits for the confirmation window to close.
                commonWindow.Closed += new EventHandler(commonWindow_Closed);
            }
        }

        void commonWindow_Closed(object sender, EventArgs e)
        {
            CommonClassLibrary.CommonWindow.CommonWindow commonWindow = (CommonClassLibrary.CommonWindow.CommonWindow)sender;

            // A null DialogResult counts as cancel. Only an explicit OK deletes the selected
            // entry.
            if (commonWindow.DialogResult ?? false)
            {
                EmailSource email = dg_EmailListGrid.SelectedItem as EmailSource;
                if (email != null)
                {
                    // Only a request is sent here. The row is removed when MainSystem later
                    // reports EmailDelete_OK and DeleteEmail reloads the list.
                    emailSystem.DeleteEmail(email.EmailUid);
                }
            }

            #region [ 시스템 상태창 ]

            // This count is taken from the grid as it is now, before any delete response has
            // arrived, and it is reported even when the user cancelled.
            if (DataCountCheckCount != null)
            {

                DataCountCheckCountEventArg Email = new DataCountCheckCountEventArg();
                ObservableCollection<EmailSource> source = dg_EmailListGrid.ItemsSource as ObservableCollection<EmailSource>;
                if (source == null)
                {
                    Email.DataCount = 0;
                }
                else
                {
                    Email.DataCount = source.Count;
                }

                DataCountCheckCount(this, Email);

            }

            #endregion
        }
        #endregion

        #region [ 메인쿼리 이벤트 ]

        /// <summary>
        /// 메인 UI이벤트
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void main_UIEvent(object sender, UIEventArgs e)
        {
            // e.Data carries the uid of the affected entry in all three cases handled here.
            switch (e.Description)
            {
                //이메일 생성
                case UI_RESPONSE.EmailCreate_OK:
                    {
                        // The full entry is looked up by uid so that AddEmail can reload the list
                        // and select it.
                        VNP_BASE_UNIT Baseunit = mainSystem.EmailData((uint)e.Data);
                        this.AddEmail(Baseunit);
                        break;
                    }
                //이메일 삭제
                case UI_RESPONSE.EmailDelete_OK:
                    {
                         // Only the uid is needed, because the deleted entry no longer exists to
                         // look up.
                         this.DeleteEmail((uint)e.Data);
                        break;
                    }
                    
                //이메일 변경
                case UI_RESPONSE.EmailChange_OK:
                    {
                        // The changed entry is fetched again so that its current name can be
                        // shown.
                        VNP_BASE_UNIT Baseunit = mainSystem.EmailData((uint)e.Data);
                        this.UpdateEmail(Baseunit);
                        break;
                    }
            }

        }
        #endregion

        #endregion

    }
}
