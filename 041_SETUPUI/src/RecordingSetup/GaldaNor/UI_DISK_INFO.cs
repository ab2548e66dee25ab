/*
 * Wraps a disk record held in ObjectData as a display item for a disk list. Each getter reads the
 * record again when it is called, so every property reflects the latest data. SetData swaps in a
 * new record and then raises change notifications, which makes bindings re-read every getter.
 * HDDWrite also sets TextColor as a side effect, so that colour is only up to date after HDDWrite
 * has been read. The usage bar is rebuilt as a new Canvas on each read of HDDSpace.
 */
using System;
using System.Windows.Resources;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows;
using CommonClassLibrary;
using SETUP_UI.Common.Enums;
using DataMan.Utility;
using DataMan.Structs;

namespace SETUP_UI.RecordingSetup.GaldaNor
{
    public class UI_DISK_INFO : UI_BASE_UNIT
    {
        /// <summary>
        /// Threshold for the write rate, after dividing write_bandwidth by 1024. A higher rate is
        /// shown in red when the record's display_option is 1.
        /// </summary>
        public const double MAX_MBPS = 125; 

        public override string ToString()
        {
            // List and combo controls that show this object without a template display the type
            // and name text from ObjName.
            return ObjName;
        }
        /// <summary>
        /// Only assigned inside the HDDWrite getter. It stays null until HDDWrite is read for the
        /// first time, and setting it raises no notification of its own.
        /// </summary>
        public SolidColorBrush TextColor { get; set; }

   

        public string HDDWrite
        {
            get
            {
                VNP_DISK_INFO diskinfo = this.ObjectData as VNP_DISK_INFO;

                if (diskinfo != null)
                {
                    // Example: a write_bandwidth of 131072 gives 128, which is above 125. With
                    // display_option 1 the text turns red and reads "128.0 Mbps".
                    double write = diskinfo.write_bandwidth / 1024;

                    TextColor = new SolidColorBrush(write > MAX_MBPS && diskinfo.display_option == 1
                        ? Colors.Red : Colors.Black);
                    
                    return write.ToString("f1")+" Mbps";
                }
                // With no VNP_DISK_INFO present, TextColor is left unchanged and a zero rate is
                // shown.
                return "0.0 Mbps";
            }
        }

        public ImageSource ObjImage
        {
            get
            {
                VNP_DISK_INFO diskinfo = this.ObjectData as VNP_DISK_INFO;

                string ResourcePath = "SETUP_UI;component/Images/icon_disk_r.png";

                // Only the ALLOCATE status uses the "a" icon. Every other status keeps the "r"
                // icon.
                if ((DiskStatus)diskinfo.disk_status == DiskStatus.ALLOCATE)
                {
                    ResourcePath = "SETUP_UI;component/Images/icon_disk_a.png";
                }
          
                // Each read loads a new BitmapImage from the embedded resource stream, so no image
                // is shared between reads.
                StreamResourceInfo sri = Application.GetResourceStream(new Uri(ResourcePath, UriKind.Relative));
                BitmapImage Image = new BitmapImage();
                Image.SetSource(sri.Stream);
                return Image;
            }
        }

        public string ObjName
        {
            get
            {
                VNP_DISK_INFO diskinfo = this.ObjectData as VNP_DISK_INFO;

                string ResourcePath;
                // A disk_type value that matches no case falls to default and shows as "Unknown",
                // the same text as DiskType.UNKNOWN.
                switch ((DiskType)diskinfo.disk_type)
                {
                    case DiskType.UNKNOWN:
                        ResourcePath = "Unknown"; 
                        break;
                    case DiskType.NO_ROOT_DIRECTORY:
                        ResourcePath = "No Root Directory";
                        break;
                    case DiskType.REMOVABLE_DISK:
                        ResourcePath = "Removable Disk";
                        break;
                    case DiskType.LOCAL_DISK:
                        ResourcePath = "Local Disk";
                        break;
                    case DiskType.NETWORK_DRIVE:
                        ResourcePath = "Network Drive";
                        break;
                    case DiskType.COMPACT_DISC:
                        ResourcePath = "Compact Disk"; 
                        break;
                    case DiskType.RAM_DISK:
                        ResourcePath = "Ram Disk"; 
                        break;
                    default:
                        ResourcePath = "Unknown";
                        break;
                }

                // The disk name bytes are wrapped as " (name) ". The trailing space carries into
                // ObjNameRec, which leaves two spaces before the rate there.
                string diskname = " (" + ObjectByteArrayConverter.ByteArrayToString(diskinfo.disk_name) + ") ";

                return ResourcePath + diskname;
            }
        }

        public string ObjNameRec
        {
            get
            {
                // Reading this also reads HDDWrite, so it refreshes TextColor as well.
                return string.Format("{0} ({1})", ObjName, HDDWrite);
            }
        }

        public Canvas HDDSpace
        {
            get
            {
                VNP_DISK_INFO diskinfo = this.ObjectData as VNP_DISK_INFO;

                Canvas test = CreateHDDSpace(diskinfo.total_space, diskinfo.used_space);

                return test;
            }
        }
        public string HDDState
        {
            get
            {
                VNP_DISK_INFO diskinfo = this.ObjectData as VNP_DISK_INFO;

                string diskstate = null;

                // Any status outside the four listed cases gives an empty string rather than null.
                switch ((DiskStatus)diskinfo.disk_status)
                {
                    case DiskStatus.ALLOCATE:
                        diskstate = "Allocated";
                        break;
                    case DiskStatus.RELEASE:
                        diskstate = "Released";
                        break;
                    case DiskStatus.FREE:
                        diskstate = "Free";
                        break;
                    case DiskStatus.SYSTEM_DISK:
                        diskstate = "System";
                        break;
                    default:
                        diskstate = "";
                        break;
                }
                return diskstate;
            }
        }

        public string HDDTotalspace
        {
            get
            {
                VNP_DISK_INFO diskinfo = this.ObjectData as VNP_DISK_INFO;

                // Same /1024 scaling as the other space getters, formatted to one decimal. Unlike
                // them, this adds "GB" with no space before it.
                string total =( diskinfo.total_space / 1024).ToString("0.0") +"GB";

                return total;
            }
        }

        public string HDDUsedspace
        {
            get
            {
                VNP_DISK_INFO diskinfo = this.ObjectData as VNP_DISK_INFO;

                string used = (diskinfo.used_space / 1024).ToString("0.0") + " GB";

                return used;
            }
        }

        public string HDDFreespace
        {
            get
            {
                VNP_DISK_INFO diskinfo = this.ObjectData as VNP_DISK_INFO;

                string free = (diskinfo.free_space / 1024).ToString("0.0") + " GB";

                return free;
            }
        }

        /// <summary>
        /// Draws a 118x15 grey track with a lighter filled rectangle whose width is the used share
        /// of total. Both values are scaled by /1024 and rounded to one decimal before dividing.
        /// </summary>
        private Canvas CreateHDDSpace(double total, double use)
        {
            Canvas canvas = new Canvas();
            Rectangle rectangle = new Rectangle();

            double widthSpace = 0;
            
            //Canvas 사이즈
            canvas.Width = 118;
            canvas.Height = 15;
            canvas.Background = new SolidColorBrush(Color.FromArgb(255, 224, 224, 233));

            //Canvas 길이 x 사용률
            //use / total 사용률 계산
            double totalRounded = Math.Round(total / 1024, 1);
            // When the rounded total is zero or negative, the width stays 0, which avoids a
            // division by zero.
            if (totalRounded > 0)
            {
                // Example: total 102400 and use 51200 give 100.0 and 50.0. The ratio is 0.5, and
                // 118 * 0.5 truncated to int gives a width of 59. The width is not capped at 118.
                widthSpace = (int)(canvas.Width * (Math.Round(use / 1024, 1) / totalRounded));
            }
            // A NaN in use or total gives a NaN width, so it is reset to 0 along with negative
            // results.
            if (widthSpace < 0 || double.IsNaN(widthSpace))
            {
                widthSpace = 0;
            }

            rectangle.Width = widthSpace;
            rectangle.Height = 15;
            rectangle.Fill = new SolidColorBrush(Color.FromArgb(240, 180, 180, 180));

            //Canvas 에 넣어주기
            canvas.Children.Add(rectangle);

            return canvas;
        }

        public void SetData(VNP_BASE_UNIT data)
        {
            ObjectData = data;
            // The record is assigned first so that every getter raised below reads the new data.
            NotifyPropertyChange();
        }

        /// <summary>
        /// HDDWrite, ObjNameRec, TextColor and HDDSpace are raised here too, so bindings to them
        /// refresh on SetData.
        /// </summary>
        public void NotifyPropertyChange()
        {
            NotifyPropertyChanged("ObjImage");
            NotifyPropertyChanged("ObjName");
            NotifyPropertyChanged("HDDWrite");
            NotifyPropertyChanged("ObjNameRec");
            // This is raised after HDDWrite, so a binding that re-reads HDDWrite has already
            // updated TextColor before its own notification arrives.
            NotifyPropertyChanged("TextColor");
            NotifyPropertyChanged("HDDSpace");
            NotifyPropertyChanged("HDDFreespace");
            NotifyPropertyChanged("HDDUsedspace");
            NotifyPropertyChanged("HDDTotalspace");
            NotifyPropertyChanged("HDDState");
        }
    }
}
