/*
 * Turns the device and vendor records held by the shared MainSystem into bindable collections with
 * readable string fields, and passes firmware upgrade requests on to the DataMan layer. Every list
 * method builds a new ObservableCollection on each call, so callers get a snapshot and not a live
 * view. DisplayNameList joins the two sources: it matches each device's model name to a vendor's
 * device name and keeps only devices whose vendor has its update flag set. The one instance is
 * reached through Instance().
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using DataMan;
using SETUP_UI.Common;
using DataMan.Structs;
using SETUP_UI.Common.Structs;
using SETUP_UI.Common.Main;
using DataMan.Utility;
using DataMan.Enums;

namespace SETUP_UI.HardwareSetup.Register
{
    public class FrimwareupdateSystem
    {
        /// <summary>
        /// Shared state. Every list method reads main.DeviceList or main.VendorList at the time it
        /// is called.
        /// </summary>
        MainSystem main = MainSystem.Instance();

        /// <summary>
        /// The nested holder's static field is created only when Instance() first touches it, and
        /// type initialization runs once, so every caller gets the same object.
        /// </summary>
        public static FrimwareupdateSystem Instance()
        {
            return Nested.instance;
        }

        /// <summary>
        /// Private, so Instance() is the only way to get the object.
        /// </summary>
        private FrimwareupdateSystem()
        {
        }


        public ObservableCollection<Device> DeviceList()
        {
            ObservableCollection<Device> deviceList = new ObservableCollection<Device>();
            Device duinfo;

            foreach (VNP_DEVICE device in main.DeviceList)
            {
                
                    // Each byte-array field is decoded to a string. uid, status and unit_cap are
                    // copied as they are.
                    duinfo = new Device();

                    duinfo.uid = device.uid;
                    duinfo.model_name = ObjectByteArrayConverter.ByteArrayToString(device.model_name);
                    duinfo.vendor_name = ObjectByteArrayConverter.ByteArrayToString(device.vendor_name);
                    duinfo.name = ObjectByteArrayConverter.ByteArrayToString(device.name);
                    duinfo.version = ObjectByteArrayConverter.ByteArrayToString(device.version);
                    duinfo.displayName = ObjectByteArrayConverter.ByteArrayToString(device.display_name);
                    duinfo.status = device.status;
                    duinfo.unit_cap = device.unit_cap;
				    deviceList.Add(duinfo);
            }

            return deviceList;
        }

        public ObservableCollection<Vendor> ModelList()
        {
            ObservableCollection<Vendor> modelList = new ObservableCollection<Vendor>();
            Vendor vendorinfo;

            foreach (VNP_VENDOR vendor in main.VendorList)
            {
                vendorinfo = new Vendor();

                vendorinfo.device_name = ObjectByteArrayConverter.ByteArrayToString(vendor.device_name);
                vendorinfo.vendor_name = ObjectByteArrayConverter.ByteArrayToString(vendor.vendor_name);
                vendorinfo.name = ObjectByteArrayConverter.ByteArrayToString(vendor.name);
                vendorinfo.status = vendor.status;
                modelList.Add(vendorinfo);
            }

            return modelList;
        }

        public ObservableCollection<Vendor> DisplayNameList()
        {
            ObservableCollection<Vendor> displayNameList = new ObservableCollection<Vendor>();
            VNP_VENDOR vendor;
            Vendor vendorDisplayInfo;

            foreach (VNP_DEVICE item in main.DeviceList)
            {
                // Compares decoded strings, not raw arrays. If several vendors share the device
                // name, only the first one counts.
                vendor = main.VendorList.FirstOrDefault(obj => ObjectByteArrayConverter.ByteArrayToString((obj as VNP_VENDOR).device_name) == ObjectByteArrayConverter.ByteArrayToString(item.model_name)) as VNP_VENDOR;
                // A device is left out if it has no matching vendor, or if its vendor's update
                // flag is anything other than 1.
                if (vendor != null && vendor.update == 1)
                {
                    vendorDisplayInfo = new Vendor();
                    // Both device_name and name take the device's display name, not its model
                    // name. vendor_name comes from the device record, not the matched vendor.
                    vendorDisplayInfo.device_name = ObjectByteArrayConverter.ByteArrayToString(item.display_name);
                    vendorDisplayInfo.vendor_name = ObjectByteArrayConverter.ByteArrayToString(item.vendor_name);
                    vendorDisplayInfo.name = ObjectByteArrayConverter.ByteArrayToString(item.display_name);
                    vendorDisplayInfo.status = item.status;
                    displayNameList.Add(vendorDisplayInfo);
                }
            }

            return displayNameList;
        }

        public void RequestFirmware(UInt32 deviceUID, byte[] fileName, byte[] fileData)
        {
            // Sends a REQ_SET firmware upgrade for the given device. Its sequence number is the
            // value returned by DataMan.Seq.Increment().
            main.DataManObj.RequestFirmwareUpgrade((UInt32)REQ_CODE.REQ_SET, deviceUID, fileName, fileData, DataMan.Seq.Increment());
        }

        private class Nested
        {
            internal static readonly FrimwareupdateSystem instance = new FrimwareupdateSystem();
        }
    }
}
