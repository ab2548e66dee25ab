/*
 * Holds one camera event record; its Equals compares only cameraID and type, so two events that
 * differ only in time count as equal.
 */
using System;


namespace WEB_CLIENT_CC.GTileContainer
{
    public class CEvent : IEquatable<CEvent>
    {
        public int cameraID;
        public int type;
        public TimeSpan time;

        public Boolean Equals(CEvent other)
        {
            if (this.cameraID == other.cameraID && this.type == other.type)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
