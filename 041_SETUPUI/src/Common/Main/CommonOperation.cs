/*
 * Comparers used to sort units for display. Two compare VNP_BASE_UNIT: one by name, decoding the
 * stored byte array to text, and one by camera activation index. The third compares Baseunit by
 * its string name. Both name comparers ignore case under the current culture, so "cam1" and "CAM1"
 * rank equal.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using DataMan.Utility;
using SETUP_UI.Common;
using SETUP_UI.Common.Structs;
using DataMan.Structs;


namespace SETUP_UI.Common.Main
{
    public class CompareVNPName : IComparer<VNP_BASE_UNIT>
    {
        public int Compare(VNP_BASE_UNIT u1, VNP_BASE_UNIT u2)
        {

            // The names are stored as byte arrays, so each is decoded before comparing.
            return String.Compare(ObjectByteArrayConverter.ByteArrayToString(u1.name),
                                               ObjectByteArrayConverter.ByteArrayToString(u2.name),
                                               StringComparison.CurrentCultureIgnoreCase);
        }
        
    }

    public class CompareActivateIndex : IComparer<VNP_BASE_UNIT>
    {
        public int Compare(VNP_BASE_UNIT u1, VNP_BASE_UNIT u2)
        {
          VNP_CAMERA vnp_camera1=u1 as VNP_CAMERA;
          VNP_CAMERA vnp_camera2=u2 as VNP_CAMERA;

          // Both arguments must be VNP_CAMERA, because the as cast yields null for any other type
          // and the field read would then throw. Sorting ascending puts the lower activate_index
          // first.
          return vnp_camera1.activate_index - vnp_camera2.activate_index;
        }
        
    }

    public class CompareBaseunitName : IComparer<Baseunit>
    {
        public int Compare(Baseunit u1, Baseunit u2)
        {
            return String.Compare(u1.name, u2.name,StringComparison.CurrentCultureIgnoreCase);
        }
    }

}
