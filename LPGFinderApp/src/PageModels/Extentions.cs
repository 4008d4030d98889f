/*
 * Adds Apply, which runs an action on each item of a sequence in order; the page models use it to
 * fill collections.
 */
namespace LPGFinderApp.PageModels
{
    using System;
    using System.Collections.Generic;

    public static class Extentions
    {
        public static void Apply<T>(this IEnumerable<T> enumerable, Action<T> applyFunc)
        {
            foreach (var item in enumerable)
            {
                applyFunc(item);
            }
        }
    }
}
