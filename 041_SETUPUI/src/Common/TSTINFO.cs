/*
 * Nine int fields named and ordered like the members of C's struct tm.
 */
namespace SETUP_UI.Common
{
	internal struct TM
	{
		public int tm_sec;
		public int tm_min;
		public int tm_hour;
		public int tm_mday;
		public int tm_mon;
		public int tm_year;
		public int tm_wday;
		public int tm_yday;
		public int tm_isdst;
	}
}
