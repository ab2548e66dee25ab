/*
 * Receives mouse button calls from the media player's connection point, packs the flags and
 * coordinates into event argument objects, and hands them to the owning control's raise methods,
 * which get that control as the sender.
 */
namespace AxMediaPlayerLib {
    
    
    /// <summary>
    ///MediaPlayerCtl Event Multicaster implementation.
    ///This class is used to process incoming events from
    ///the Control's connection point.
    ///</summary>
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class AxMediaPlayerCtlEventMulticaster : MediaPlayerLib._IMediaPlayerCtlEvents {
        
        /// <summary>
        /// Owning control: both event methods forward to it and also pass it as the sender.
        /// </summary>
        private AxMediaPlayerCtl parent;
        
        public AxMediaPlayerCtlEventMulticaster(AxMediaPlayerCtl parent) {
            this.parent = parent;
        }
        
        public virtual void LButtonDown(int nFlags, int xPos, int yPos) {
            _IMediaPlayerCtlEvents_LButtonDownEvent e = new _IMediaPlayerCtlEvents_LButtonDownEvent(nFlags, xPos, yPos);
            parent.RaiseOnLButtonDown(parent, e);
        }
        
        public virtual void LButtonUp(int nFlags, int xPos, int yPos) {
            _IMediaPlayerCtlEvents_LButtonUpEvent e = new _IMediaPlayerCtlEvents_LButtonUpEvent(nFlags, xPos, yPos);
            parent.RaiseOnLButtonUp(parent, e);
        }
    }
}
