/*
 * Abstraction for turning a DateTime into local time.
 */
using System;

namespace LPGFinderApp.Helpers
{
    public interface ITimeConverter
    {
        DateTime ToLocalTime(DateTime time);
    }
}
