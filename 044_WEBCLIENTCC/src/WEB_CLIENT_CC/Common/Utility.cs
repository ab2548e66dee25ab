/*
 * Orders base units by their camera activate_index, for use as a Comparison delegate such as
 * List.Sort. A null unit sorts before any non-null one, and two nulls compare equal.
 */
using System;
using System.Windows.Controls;
using DataMan.Structs;

namespace WEB_CLIENT_CC.Common
{
    public sealed class Utility
    {
        public static int CompareVNPCAMERAByIndex(VNP_BASE_UNIT x, VNP_BASE_UNIT y)
        {
            if (x == null)
            {
                if (y == null)
                {
                    return 0;
                }
                else
                {
                    return -1;
                }
            }
            else
            {
                if (y == null)
                {
                    return 1;
                }
                else
                {
                    // Both units are taken as VNP_CAMERA and their activate_index alone decides
                    // the order: a lower index on x gives a negative result, so x sorts first.
                    VNP_CAMERA camx = x as VNP_CAMERA;
                    VNP_CAMERA camy = y as VNP_CAMERA;

                    int retval = camx.activate_index.CompareTo(camy.activate_index);
                    if (retval != 0)
                    {
                        return retval;
                    }
                    else
                    {
                        return camx.activate_index.CompareTo(camy.activate_index);
                    }
                }
            }
        }
    }
}
