/*
 * Declares four recording callback signatures for a tile: an I-frame input flag, record start,
 * record stop with an AVISAVE_EVENT code and message, and elapsed time in milliseconds as UInt32.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Resources;
using System.Windows.Interactivity;
using WEB_CLIENT_CC.Common;
using System.Windows.Threading;
using WEB_CLIENT_CC.MediaManager;
using System.Windows.Browser;

namespace WEB_CLIENT_CC.GTileContainer
{
    public delegate void RecordIframeInput(Object sender, bool IsInput);
    public delegate void RecordStarted(Object sender);
    public delegate void RecordStoped(Object sender, WEB_CLIENT_CC.MediaManager.AVISAVE_EVENT code, String msg);
    public delegate void RecordTimechanged(Object sender, UInt32 milisecond);

}
