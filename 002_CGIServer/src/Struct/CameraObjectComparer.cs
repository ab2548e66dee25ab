using System.Collections.Generic;
using DataMan.Structs;

namespace CGIServer.Struct
{
    /// <summary>Orders cameras by their channel sequence (activate_index), then by uid.</summary>
    public class CameraObjectComparer : IComparer<VNP_BASE_UNIT>
    {
        public int Compare(VNP_BASE_UNIT x, VNP_BASE_UNIT y)
        {
            VNP_CAMERA camX = x as VNP_CAMERA;
            VNP_CAMERA camY = y as VNP_CAMERA;
            // Units that are not cameras count as index 0, so they sort before any camera with a
            // positive index; ties fall to uid.
            int seqX = camX != null ? camX.activate_index : 0;
            int seqY = camY != null ? camY.activate_index : 0;
            if (seqX != seqY)
                return seqX.CompareTo(seqY);
            return x.uid.CompareTo(y.uid);
        }
    }
}
