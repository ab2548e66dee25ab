/*
 * Orders units by the lowest activate_index among their child cameras, so the unit holding the
 * earliest-activated camera comes first.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

using DataMan.Structs;
using DataMan.Enumerations;

namespace SETUP_UI.RecordingSetup.GaldaNor
{
    public class CompareChildrenActivateIndex : IComparer<UI_BASE_UNIT>
    {
        public int Compare(UI_BASE_UNIT u1, UI_BASE_UNIT u2)
        {
            // Both start at 100, so a unit with no children, or only children indexed 100 or
            // above, sorts as 100; minima 3 and 7 give 3 - 7 = -4.
            int index1 = 100, index2 = 100;
            for (int i = 0; i < u1.Children.Count; ++i)
            {
                VNP_CAMERA info = u1.Children[i].ObjectData as VNP_CAMERA;
                if (index1 > info.activate_index)
                    index1 = info.activate_index;
            }
            for (int j = 0; j < u2.Children.Count; ++j)
            {
                VNP_CAMERA info = u2.Children[j].ObjectData as VNP_CAMERA;
                if (index2 > info.activate_index)
                    index2 = info.activate_index;
            }

            return index1 - index2;
        }
    }
}
