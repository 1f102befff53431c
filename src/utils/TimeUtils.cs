using UnityEngine;
using System;

namespace utils
{
    public class TimeUtils
    {

        private static DateTime origin = new DateTime(1970, 1, 1);
        /**
            日期转成时间戳
        **/
        public static long timeStamp(DateTime utcTime)
        {
            // The result is whole seconds. Example: one day after the origin gives 86400.
            return (utcTime.Ticks - origin.Ticks) / TimeSpan.TicksPerSecond;

        }
    }
}
