/*
 * A schedule root unit that shows as its ObjName in text and as a fixed icon from the assembly's
 * resources.
 */
using System;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Resources;

namespace SETUP_UI.RecordingSetup.GaldaNor
{
    public class UI_SCHEDULE_ROOT : UI_BASE_UNIT
    {
        #region override Method

        /// <summary>
        /// Returning ObjName makes controls that show the object as text display its name.
        /// </summary>
        public override string ToString()
        {
            return ObjName;
        }

        #endregion

        #region Property

        public System.Windows.Media.ImageSource ObjImage
        {
            // Each read loads the icon resource again and returns a new BitmapImage.
            get
            {
                Uri imageUri = new Uri("SETUP_UI;component/Images/icon_schedule_root.png", UriKind.Relative);
                StreamResourceInfo imageResource = Application.GetResourceStream(imageUri);
                BitmapImage bitmap = new BitmapImage();
                bitmap.SetSource(imageResource.Stream);
                return bitmap;
            }
        }

        #endregion
    }
}
