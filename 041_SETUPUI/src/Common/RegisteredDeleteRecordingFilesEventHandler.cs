/*
 * Handler signature taking the sender and a DeleteRecordingFilesEventArg.
 */
namespace SETUP_UI.Common
{
    public delegate void DeleteRecordingFilesEventHandler(object sender, DeleteRecordingFilesEventArg e);
}
