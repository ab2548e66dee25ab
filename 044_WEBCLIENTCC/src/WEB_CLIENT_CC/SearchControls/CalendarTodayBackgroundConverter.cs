/*
 * Converts a calendar day to its background brush: green when the date is in the static Holidays
 * list, otherwise opaque grey (167,167,167). Converting back is unsupported and yields null.
 */
using System;
using System.Collections.Generic;
using System.Windows.Data;
using System.Windows.Media;

/// <summary>
/// 공휴일(CalendarImage)을 달력에 보여줌
/// </summary>
namespace WEB_CLIENT_CC.SearchControls
{
    public class CalendarTodayBackgroundConverter : IValueConverter
    {
        public static IList<DateTime> Holidays { get; set; }
        private SolidColorBrush sBrush { get; set; }
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            //날짜가 공휴일과 일치하면 녹색으로 리턴
            DateTime datetime = (DateTime)value;
            // Holidays is shared by all instances and may be null. Contains uses exact DateTime
            // equality, so a holiday stored with a time of day will not match a midnight date.
            if (Holidays != null && Holidays.Contains(datetime))
            {
                sBrush = new SolidColorBrush(Colors.Green);
                return sBrush;
            }
            sBrush = new SolidColorBrush(Color.FromArgb(255, 167, 167, 167));
            return sBrush;

        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
