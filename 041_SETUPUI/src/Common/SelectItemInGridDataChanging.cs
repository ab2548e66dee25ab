using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Collections.ObjectModel;
using SETUP_UI.HardwareSetup.Video;

namespace SETUP_UI.Common
{
	public class SelectGridDataEventArg : EventArgs
	{
        /// <summary>
        /// Copies the collected UIDs into a new array, so changing the returned array never touches
        /// IdCollection. Returns an empty array when nothing was added.
        /// </summary>
        public uint[] UidArray()
        {
            List<uint> uidList = new List<uint>();
            foreach (var uid in IdCollection)
            {
                uidList.Add(uid);
            }

            return uidList.ToArray();
        }

        /// <summary>
        /// Grid Contorl Item들 중 Select 된 것이 없을 경우 이벤트 발생시 SetSelectUId의 파라미터에 uid를 추가해 줍니다.
        /// </summary>
        /// <param name="data">선택한 Item 목록</param>
        public void SetSelectUId(System.Collections.IList data)
        {
            // Every element must be a VideoDataSource; any other item type throws
            // InvalidCastException. UIDs are appended, so calling this twice adds duplicates.
            foreach (VideoDataSource item in data)
            {
                IdCollection.Add(item.CameraUid);
            }
        }
        /// <summary>
        /// 스트림
        /// </summary>
        public int StreamNumber { get; set; }

        /// <summary>
        /// Network Camera UID
        /// </summary>
        public uint SelectDataUid { get; set; }

        /// <summary>
        /// Filled only through SetSelectUId and read only through UidArray; nothing here clears it.
        /// </summary>
        private ObservableCollection<uint> IdCollection = new ObservableCollection<uint>();

	}

    public class SelecteChangedGridItemsEventArg : EventArgs
    {
        /// <summary>
        /// Grid Control의 데이터 리스트
        /// DataGrid.Items
        /// </summary>
        public System.Collections.IList DataGridItems { get; set; }
    }

    /// <summary>
    /// 화면에 보여지는 item의 수를 넘겨줌
    /// 스크롤 최대값 계산시 필요함
    /// </summary>
    public class DataCountCheckCountEventArg : EventArgs
    {
        public int DataCount
        {
            get;
            set;
        }
    }
}
