/*
 * Holds the fields of one serializable PTZ request and has no logic of its own: a command and
 * action, integer coordinate and geometry fields, and a list of indexed, named items.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace CommonLib.Control
{
	#region PtzCtrl
	[Serializable]
	public class PtzCtrl: BaseCtrl
	{
		public PTZ_COMMAND	m_nCommand;				// PTZ command
		public PTZ_ACTION	m_nAction;				// 정지 or 시작

		public int m_nX;
		public int m_nY;
		public int m_nZ;
		public int m_nParam;

		public class ListItem
		{
			public uint m_nIndex;
			public string m_strName;

			/// <summary>
			/// New items start at index 0 with an empty name rather than null.
			/// </summary>
			public ListItem()
			{
				m_nIndex = 0;
				m_strName = "";
			}
		}
		//	NET 리스트아이템 클래스 추가로 인하여 리스트저장관련함수 변경됐습니다
		public List<ListItem> m_lstItem;

		public int m_nX1;			
		public int m_nY1;			
		public int m_nX2;			
		public int m_nY2;			
		public int m_nTileWidth;	
		public int m_nTileHeight;	

		public int m_nHistory;		
		public int m_nPan;	
		public int m_nTilt;		
		public int m_nZoom;	
		public int m_nFrameWidth;	
		public int m_nFrameHeight;	
	};
	#endregion
}
