/*
 * Wraps a VNP_BASE_UNIT for a tree item and exposes its fields as read-only properties. Each
 * property reads ObjectData live, so replacing ObjectData changes every value. A null ObjectData
 * reads as 0 or "". Camera-only properties also return 0 when the unit is not a VNP_CAMERA.
 */
using System.Windows;
using DataMan.Structs;

namespace SETUP_UI.Common
{
    public class TreeItemData
    {
        public VNP_BASE_UNIT ObjectData{ get; set; }

        public uint ActiveIndex
        { get
            {
                // The as test fails both for a null ObjectData and for a non-camera unit, so
                // either case reports 0.
                if(ObjectData as VNP_CAMERA !=null)
                {
                     VNP_CAMERA vnp_camera =ObjectData as VNP_CAMERA;
                     return vnp_camera.activate_index;
                }
               return 0;
            }
        }
        public string ObjectName
        { get {
             if (ObjectData != null)
                 return DataMan.Utility.ObjectByteArrayConverter.ByteArrayToString(ObjectData.name);
             return "";
        }
        }

        public uint Object_uid
        {
            get { if (ObjectData != null) return ObjectData.uid; return 0; }
        }

        public int ObjectStatus
        {
            get { if (ObjectData != null) return ObjectData.status; return 0; }
        }

        public uint Object_p_uid
        {
            // Reads parent_p_uid; parent_l_uid is not exposed by this class.
            get { if (ObjectData != null) return ObjectData.parent_p_uid; return 0; }
        }

        public byte IsObjectActivate
        { get {
            // Same camera test as ActiveIndex: any other unit type reads as 0, meaning not
            // activated.
            if(ObjectData as VNP_CAMERA !=null)
            {
                 VNP_CAMERA vnp_camera =ObjectData as VNP_CAMERA;
                 return vnp_camera.is_activated;
            }
               return 0;
        } 
            
        }

        public int ObjectDisk
        {
            get
            {
                if (ObjectData as VNP_CAMERA != null)
                {
                    VNP_CAMERA vnp_camera = ObjectData as VNP_CAMERA;
                    return vnp_camera.disk;
                }
                return 0;
            }
        }

        public TreeItemData(VNP_BASE_UNIT obj)
        {
            ObjectData = obj;
        }
    }
}
