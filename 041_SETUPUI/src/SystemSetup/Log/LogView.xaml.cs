using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Data;
using System.Text;
using System.IO;
using SETUP_UI.Common.Main;
using SETUP_UI.Common;
using SETUP_UI.Common.Structs;
using CommonClassLibrary.CommonWindow;

namespace SETUP_UI.SystemSetup.Log
{
    public partial class LogView : UserControl, INotifyPropertyChanged
    {
        // 로그 시스템
        private LogSystem logSystem = LogSystem.Instance();
        // LogDataGrid 소스
        ObservableCollection<LogSource> source = new ObservableCollection<LogSource>();
        // 메인 시스템
        MainSystem mainSystem = MainSystem.Instance();
        // 검색된 로그 아이템
        private ObservableCollection<LogItem> items;

        /// <summary>
        /// PropertyChanged 이벤트 핸들러
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 최대 페이지
        /// </summary>
        public int MaxIndex
        {
            get
            {
                // Ceiling division, so a partial last page still counts: 45 items at 20 per page
                // gives 2 + 1 = 3 pages. It reads GridPageSize, which must be nonzero whenever
                // items is non-null. ShowLogItem and the combo handler both set it before this is
                // read.
                return items == null ? 0 : (items.Count / GridPageSize) + (items.Count % GridPageSize > 0 ? 1 : 0);
            }
        }

        public int GridPageIndex;
        public int GridPageSize;

        private bool IsEnableControl
        {
            set
            {
                btnFirst.IsEnabled = value;
                btnPrev.IsEnabled = value;
                btnNext.IsEnabled = value;
                btnLast.IsEnabled = value;
                txt_PageCount.IsEnabled = value;
                btn_Goto.IsEnabled = value;
                btn_SaveAs.IsEnabled = value;
                btn_DeleteResult.IsEnabled = value;
            }
        }

        /// <summary>
        /// 생성자
        /// </summary>
        public LogView()
        {
            // 코드 초기 설정
            InitializeComponent();

            // LogView Load/Unload 이벤트 핸들러
            this.Loaded += new RoutedEventHandler(LogView_Loaded);
            this.Unloaded += new RoutedEventHandler(LogView_Unloaded);

            btn_Goto.Click += new RoutedEventHandler(btn_Goto_Click);
            btn_DeleteResult.Click += new RoutedEventHandler(btn_DeleteResult_Click);
            btn_SaveAs.Click += new RoutedEventHandler(btn_SaveAs_Click);
            
            // ComboBox SelectionChanged 이벤트 핸들러 설정
            cbb_ViewCount.SelectionChanged +=new SelectionChangedEventHandler(cbb_ViewCount_SelectionChanged);

            // Page 버튼 Click 이벤트 핸들러 설정
            btnFirst.Click += new RoutedEventHandler(btnFirst_Click);
            btnPrev.Click += new RoutedEventHandler(btnPrev_Click);
            btnNext.Click += new RoutedEventHandler(btnNext_Click);
            btnLast.Click += new RoutedEventHandler(btnLast_Click);

            // source is always empty at this point, so the paging and action controls start
            // disabled until a search returns results.
            IsEnableControl = source.Count > 0 ? true : false;

            SetLanguage();
        }

        /// <summary>
        /// 언어 설정
        /// </summary>
        public void SetLanguage()
        {
            // Column indexes follow the column order in the XAML. Reordering the columns there
            // changes which header each text lands on.
            dg_LogView.Columns[0].Header = LangLib_SL.MultilingualOperation.GetTransText("No.");
            dg_LogView.Columns[1].Header = LangLib_SL.MultilingualOperation.GetTransText("Date/Time");
            dg_LogView.Columns[2].Header = LangLib_SL.MultilingualOperation.GetTransText("Type");
            dg_LogView.Columns[3].Header = LangLib_SL.MultilingualOperation.GetTransText("Contents");
            tb_ViewCount.Text = LangLib_SL.MultilingualOperation.GetTransText("View count");
            btn_Goto.Content = LangLib_SL.MultilingualOperation.GetTransText("Go to");
            btn_SaveAs.Content = LangLib_SL.MultilingualOperation.GetTransText("Save as");
            btn_DeleteResult.Content = LangLib_SL.MultilingualOperation.GetTransText("Delete Search Results");
        }

        /// <summary>
        /// With no results MaxIndex is 0, so the index becomes -1. ShowLogItem then adds no rows
        /// because it skips negative indices.
        /// </summary>
        private void btnLast_Click(object sender, RoutedEventArgs e)
        {
            // 페이지 번호 = 최대 페이지 - 1
            GridPageIndex = MaxIndex - 1;  
            // 로그 아이템 표시
            ShowLogItem(GridPageIndex);
        }

        /// <summary>
        /// Stops at the last page. With no results MaxIndex - 1 is -1, so nothing moves.
        /// </summary>
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            // 다음 페이지가 최대 페이지 - 1과 작으면
            if (GridPageIndex < MaxIndex - 1)
            {
                // 페이지 번호 증가
                GridPageIndex++;
                // 로그 아이템 표시
                ShowLogItem(GridPageIndex);
            }
        }

        private void btnPrev_Click(object sender, RoutedEventArgs e)
        {
            // 이전 페이지가 0보다 크면
            if (GridPageIndex > 0)
            {
                // 페이지 번호 감소
                GridPageIndex--;
                // 로그 아이템 표시
                ShowLogItem(GridPageIndex);
            }
        }

        private void btnFirst_Click(object sender, RoutedEventArgs e)
        {
            // 페이지 번호 = 0
            GridPageIndex = 0;
            // 로그 아이템 표시
            ShowLogItem(GridPageIndex);
        }        

        /// <summary>
        /// Removing a new delegate works because delegates compare equal by target and method.
        /// Pairing this with Loaded keeps the view from getting UIEvent while unloaded and from
        /// subscribing twice when reloaded.
        /// </summary>
        private void LogView_Unloaded(object sender, RoutedEventArgs e)
        {
            // 이벤트 삭제
            mainSystem.UIEvent -= new MainSystem.UIEventSink(main_UIEvent);
        }

        private void LogView_Loaded(object sender, RoutedEventArgs e)
        {
            // 이벤트 추가
            mainSystem.UIEvent += new MainSystem.UIEventSink(main_UIEvent);
        }
                
        /// <summary>
        /// 데이터 그리드 엑스포트
        /// </summary>
        /// <remarks>
        /// 미사용 코드임
        /// </remarks>
        /// <param name="withHeaders"></param>
        /// <param name="grid"></param>
        /// <returns></returns>
        private string ExportDataGrid(bool withHeaders, DataGrid grid)
        {
            var sb = new StringBuilder();
            var data = (grid.ItemsSource as IList);
            if (data == null)
            {
                // value is not data source so leave here
                return "";
            }
            var columns = new List<string>();
            grid.Columns.ToList().ForEach(col =>
            {
            });
            sb.Append(String.Join(",", columns.ToArray())).Append("\r\n");
            foreach (var row in data)
            {
                var rows = new List<string>();
                foreach (DataGridColumn col in grid.Columns)
                {
                    if (col is DataGridBoundColumn)
                    {
                        Binding binding = (col as DataGridBoundColumn).Binding;
                        var name = binding.Path.Path;
                        PropertyInfo prop = row.GetType().GetProperty(name);
                    }

                }
                sb.Append(String.Join(",", rows.ToArray())).Append("\r\n");
            }
            return sb.ToString();
        }
        
        /// <summary>
        /// The page index is kept, not the first visible row. 45 items on page index 2 at size 20,
        /// switched to 50, gives MaxIndex 1, so the index is clamped to 0. Both branches together
        /// move any index at or past MaxIndex to MaxIndex - 1.
        /// </summary>
        private void cbb_ViewCount_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // 선택 아이템 받아오기
            ComboBoxItem item = (ComboBoxItem)cbb_ViewCount.SelectedItem;
            // 그리드 페이지 사이즈는 선택된 아이템의 content 값
            GridPageSize = Convert.ToInt32(item.Content);

            // 그리드 페이지 번호가 최대 페이지보다 크면
            if (GridPageIndex > MaxIndex)
            {
                // 최대 페이지 - 1 값으로 설정
                GridPageIndex = MaxIndex - 1;
            }
            // 그리드 페이지 번호가 최대 페이지와 같으면
            else if (GridPageIndex == MaxIndex)
            {
                // 그리드 페이지 번호 감소
                GridPageIndex--;
            }
            // 로그아이템 표시
            ShowLogItem(GridPageIndex);
        }
        /// <summary>
        /// 페이지 이동 버튼 클릭 이벤트 핸들러
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_Goto_Click(object sender, RoutedEventArgs e)
        {
            // Empty, non-numeric or out-of-range text makes Convert.ToInt32 throw. The catch then
            // ignores it without showing a message.
            try
            { 
                // 페이지 숫자 받아오기, UI상 표시는 3이지만 실제 값은 2
                int count = Convert.ToInt32(txt_PageCount.Text) - 1;

                // 숫자 확인
                if (count > -1 && count < MaxIndex)
                {
                    // count is already zero-based here. Its range 0 to MaxIndex - 1 was checked
                    // above.
                    GridPageIndex = count;
                    // 로그아이템 표시
                    ShowLogItem(GridPageIndex);
                }
                // 숫자가 잘못 되었으면
                else
                {
                    // MsgBox 표시
                    CommonWindow msgBox = new CommonWindow
                    {
                        WindowTitle = LangLib_SL.MultilingualOperation.GetTransText("BribeNex ware"),
                        WindowContents = LangLib_SL.MultilingualOperation.GetTransText("invalid page number"),
                        WindowButtonType = ButtonType.Ok,
                        WindowType = WindowType.Message,
                    };
                    msgBox.Show();
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// UIEvent 핸들러
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void main_UIEvent(object sender, UIEventArgs e)
        {
            UI_RESPONSE response = e.Description;
            switch (response)
            {
                case UI_RESPONSE.LogSearch_OK:
                    // 데이터 테이블 할당
                    this.items = e.Data as ObservableCollection<LogItem>;
                    // 데이터 유무에 따라 버튼들 설정
                    IsEnableControl = items.Count > 0? true: false;
                    // 그리드 페이지 번호 0
                    GridPageIndex = 0;
                    
                    // 검색 결과 유무에 따라
                    if (items.Count > 0)
                    {
                        // 로그 아이템 표시
                        ShowLogItem(GridPageIndex);
                    }
                    else
                    {
                        // 소스 클리어
                        source.Clear();
                        // MsgBox 표시
                        CommonWindow msgBox = new CommonWindow
                        {
                            WindowTitle = LangLib_SL.MultilingualOperation.GetTransText("BribeNex ware"),
                            WindowContents = LangLib_SL.MultilingualOperation.GetTransText("No search result"),
                            WindowButtonType = ButtonType.Ok,
                            WindowType = WindowType.Message,
                        };
                        msgBox.Show();
                    }
                    break;
            }
        }

        private void btn_SaveAs_Click(object sender, RoutedEventArgs e)
        {
            SaveFileDialog dialog = new SaveFileDialog()
            {
                DefaultExt = "Log",
                Filter = "CSV Files (*.log)|*.log",
            };

            // The using block runs only when the user confirms the dialog. Silverlight allows
            // ShowDialog only from a user-initiated handler such as this click.
            if (dialog.ShowDialog() == true)
            using (Stream stream = dialog.OpenFile())
            {
                // Numbering covers the whole result, not the current page. {0,6} right-aligns it
                // in six characters, so item 12 is written as "[    12]". Encoding.UTF8.GetBytes
                // writes no byte order mark.
                for (int i = 0; i < items.Count; ++i)
                {
                    // LogType and Contents are read right after SetLogItem for the same item, so
                    // keep the three together and in this order.
                    MakeLog.SetLogItem(items[i]);
                    string value = string.Format("[{0,6}]\t[{1}]\t[{2}]\t[{3}]\r\n", (i + 1).ToString(), Converter.DatetimeToString(items[i].log_datetime), MakeLog.LogType, MakeLog.Contents);
                    byte[] data = Encoding.UTF8.GetBytes(value);
                    stream.Write(data, 0, data.Length);
                }
                stream.Flush();
                stream.Close();
            }
        }

        private void btn_DeleteResult_Click(object sender, RoutedEventArgs e)
        {
            // MsgBox 표시
            WindowManager.ShowWindow("Do you really want to delete search results?", ButtonType.OkCancel, WindowType.Message, cw_SelectedChildWindowResult);
        }

        void cw_SelectedChildWindowResult(object sender, SelectedChildWindowExResultEventArg e)
        {
            if (e.IsResult)
            {
                // 로그 서치 결과 삭제
                mainSystem.Dm_DeleteLogSearchResults(logSystem.StartDate, logSystem.EndDate, logSystem.SelectItems);
                // The server-side delete uses the criteria stored in logSystem, not the items
                // list. The local list, grid and controls are then cleared to match.
                source.Clear();
                // 그리드 초기화
                dg_LogView.ItemsSource = null;
                // 컨트롤 비활성화
                IsEnableControl = false;
                // items초기화
                items.Clear();
            }
        }

        /// <summary>
        /// 프로퍼티 변경 이벤트 실행
        /// </summary>
        /// <param name="propertyName"></param>
        public void RaisePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// 로그 아이템 표시 메서드
        /// </summary>
        /// <param name="pageIndex">페이지 번호</param>
        private void ShowLogItem(int pageIndex)
        {
            // 아이템이 null이면 리턴
            if (items == null)
            {
                return;
            }
            
            // 소스 초기화
            source.Clear();
            // 그리드 페이지 사이즈는 콤보박스 선택된 아이템의 텍스트 값
            GridPageSize = Convert.ToInt32((cbb_ViewCount.SelectedItem as ComboBoxItem).Content as string);

            // 페이지 번호 * 그리드 페이지 사이즈부터 페이지 번호 * 그리드 페이지 사이즈 + 그리드 페이지 사이즈만큼
            for (int i = pageIndex * GridPageSize; i < pageIndex * GridPageSize + GridPageSize; i++)
            {
                // 카운트, 아이템 검사
                if (i > -1 && items.Count > i)
                {
                    // The same SetLogItem-then-read order applies as in the save loop.
                    MakeLog.SetLogItem(items[i]);
                    // 로그 소스
                    LogSource item = new LogSource();
                    // This is the 1-based position in the whole result. Page index 2 at size 20
                    // covers i = 40 to 59, shown as 41 to 60.
                    item.LogIndex = (i + 1).ToString();
                    item.LogDate = Converter.DatetimeToString(items[i].log_datetime);
                    item.LogType = MakeLog.LogType;
                    item.LogContents = MakeLog.Contents;
                    // 로그 소스 추가
                    source.Add(item);
                }
            }
                        
            // 그리드에 소스 설정
            dg_LogView.ItemsSource = source;
            // The page is shown 1-based. With no results this reads "0/0".
            tbPageInfo.Text = String.Format("{0}/{1}", pageIndex + 1, MaxIndex);
        }       
    }
}
