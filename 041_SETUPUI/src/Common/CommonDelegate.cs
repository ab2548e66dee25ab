/*
 * Event-argument classes and handler delegates that pass values between views. They carry a
 * navigation target string, saved button details, the monitored object being switched to, operator
 * data with a flag, and a received packet with its byte count. Each delegate pairs a sender with
 * one of these argument objects. The sub-tab delegate reuses the main-tab argument type, so
 * anything raising it fills a MainTabNavigateEventArg.
 */
using System;
using System.Windows.Controls;
using DataMan.Interoperability;
using DataMan.Structs;
using DataMan.Protocol;


namespace SETUP_UI.Common
{
    //视图间消息传值

    #region MainTabManager

    public class MainTabNavigateEventArg : EventArgs
    {
        /// <summary>
        /// In the shown SystemSubTab this holds a button's Tag string, such as "SysUserPage",
        /// rather than a full URI.
        /// </summary>
        public string URI { get; set; }
    }

    public delegate void MainTabNavigateEventHandler(object sender, MainTabNavigateEventArg e);

    /// <summary>
    /// 保存的按钮信息
    /// </summary>
    public class MainTabButtonInfoEventArg : EventArgs
    {
        public string BtnName { get; set; }
        public string BtnURI { get; set; }
        /// <summary>
        /// A Windows.Controls Image element, so the argument carries a UI element rather than raw
        /// image data.
        /// </summary>
        public Image BtnImage { get; set; }
    }

    /// <summary>
    /// 画面存储时的delegat
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void MainTabManagerAddNewPageEventHandler(object sender, MainTabButtonInfoEventArg e);

    /// <summary>
    /// Carries plain EventArgs, so subscribers get no data beyond the sender.
    /// </summary>
    public delegate void MainTabManagerFrameRefreshEventHandler(object sender,EventArgs e);
    #endregion

    #region SubTabManager

    public class SubTabNavigateEventArg : EventArgs
    {
        public string URI { get; set; }
    }

    /// <summary>
    /// The parameter is MainTabNavigateEventArg, not SubTabNavigateEventArg, so subscribers read
    /// URI from the main-tab argument class.
    /// </summary>
    public delegate void SubTabNavigateEventHandler(object sender, MainTabNavigateEventArg e);
    #endregion

    #region ListSetup

    //监控对象列表的切换事件
    public class ChangeObjectEventArgs : EventArgs
    {
        public BaseObjectData changeObject { get; set; }
    }

    public delegate void ChangeObjectEventHandler(Object sender, ChangeObjectEventArgs e);
    #endregion

    #region NetworkConfigPage.cs

    public class OpeaterDataEventArg : EventArgs
    {
        public int Flag { get; set; }
        public BaseObjectData OpeaterData { get; set; }
    }

    public delegate void OperatorDataEventHandler(object sender, OpeaterDataEventArg e);

    #endregion

    #region ReceiveDataManager

    public class NotifyEventArgs : System.EventArgs
    {
        public int recvByte { get; set; }
        /// <summary>
        /// Paired with recvByte so a handler gets the byte count alongside the received packet
        /// object.
        /// </summary>
        public PacketBase recvPacket { get; set; }
    }

    public delegate void ReceiveNotifyEventHandler(object sender, NotifyEventArgs e);

    #endregion
}
