/*
 * Declares the delegate signatures that the client UI uses to report commands, selections and
 * value changes to listeners. Most of them pass the raising object as sender, plus an enum command
 * or a value.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using WEB_CLIENT_CC.Structs;
using WEB_CLIENT_CC.GTileContainer;
using WEB_CLIENT_CC.GLayout_Classes;

namespace WEB_CLIENT_CC_UI
{
    /// <summary>
    /// The arg parameter is typed as object, so handlers must cast it themselves.
    /// </summary>
    public delegate void cmdExcuted(object sender, CONTAINNER_CMD cmd,int tileID,object arg);
    public delegate void seqExecuted(object sender, SEQ_CMD cmd);
    public delegate void timeChanged(object sender, TIME_MODE option);
    public delegate void muteChanged(object sender);
    public delegate void TimeDisplayed(object sender, int tileID, FrameTime time_t);
    public delegate void volumeChanged(object sender, double volume);
    public delegate void divisionChanged(object sender, DIVISION_MODE mode);
    /// <summary>
    /// A handler receives the command, the image, a Stream and a file name together in one call.
    /// </summary>
    public delegate void saveExecuted(object sender, SAVE_CMD cmd,Stream fs,SAVE_IMG img,string filename);
    public delegate void valueChanged(object sender, double value);

    /// <summary>
    /// It takes an array, so one notification can carry several camera identifiers at once.
    /// </summary>
    public delegate void channelSelected(object sender, int[] cameraUid);

    public delegate void PTZCommand(object sender, PTZ_CMD cmd);
    public delegate void PTZAutoCommand(object sender, PTZ_ACTIONS command, bool action);
    /// <summary>
    /// Unlike the others, it has no sender parameter, so handlers cannot tell which object raised
    /// it.
    /// </summary>
    public delegate void ShowPresetControl();
    public delegate void MenuCommand(object sender, MENU_DIRECTION cmmand);

    public delegate void CameraSelected(object sender, int CameraID);
    public delegate void LiveChannelSelected(object sender, int uid);
}
