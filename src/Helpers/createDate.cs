using System;
using System.Data.Entity;
using System.Web;

namespace ElteNix.Helpers
{
    public class createDate
    {
        /// <summary>
        /// USE THIS INSTEAD OF DATETIME.NOW WHEN SETTING CREATED DATETIME LIKE CREATE VOLUNTEER CONTROL LIST ETC.
        /// </summary>
        /// <returns></returns>
        public static DateTime getCreateDate()
        {
            DateTime dt = DateTime.Now;
            // Drops sub-second precision, so 10:15:30.742 becomes 10:15:30, and Kind is
            // Unspecified.
            DateTime aDT = new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second);

            return aDT;
        }
    }
}
