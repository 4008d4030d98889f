using System;

namespace LPGFinderApp.Helpers
{
    /// <summary>
    /// Converts UTC times to the device's local time.
    /// </summary>
    public class UtcConverter : ITimeConverter
    {
        public DateTime ToLocalTime(DateTime time)
        {
            return time.ToLocalTime();
        }
    }
}
