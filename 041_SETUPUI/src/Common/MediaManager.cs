/*
 * Defines a media kind enum and three recording handler signatures: started, stopped with a code
 * and message, and time changed in milliseconds. MEDIA_UNKNOWN and MEDIA_UPGRADE share 0, so they
 * compare equal.
 */
using LangLib;
using System;

namespace SETUP_UI.Common
{
    public enum MediaType
    {
        MEDIA_UNKNOWN = 0,
        MEDIA_UPGRADE = 0,
        MEDIA_VIDEO = 1,
        MEDIA_AUDIO = 2
    }

    public delegate void RecordStarted(object sender);

    public delegate void RecordStoped(object sender, Common.MediaManager.AVISAVE_EVENT code, string msg);

    public delegate void RecordTimechanged(object sender, UInt32 milisecond);
}
