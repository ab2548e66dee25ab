/*
 * Holds state for slider box changes: three save flags that start false, and three observable
 * collections of box metadata, previous over-points and over-info, each created empty.
 */
using System.Collections.ObjectModel;
using DataMan.Structs;
using WEB_CLIENT_CC.Common;

namespace WEB_CLIENT_CC.SearchControls
{
    public class CustomSliderBoxChanged
    {
        private bool IsMinOutPointSave = false;
        private bool IsMaxOutPointSave = false;
        private bool IsDefaultPointSave = false;
        private ObservableCollection<EventBoxMetaData> CollectionMetaChangedData = new ObservableCollection<EventBoxMetaData>();
        private ObservableCollection<BoxChangedOverPoint> OverPrevBoxEventLinePoint = new ObservableCollection<BoxChangedOverPoint>();
        private ObservableCollection<BoxChangedOverInfo> OverBoxEventLineInfo = new ObservableCollection<BoxChangedOverInfo>();
    }
}
