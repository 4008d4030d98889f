namespace LPGFinderApp.Extensions
{
    public static class IntExtensions
    {
        /// <summary>
        /// Rounds down to the hundred, e.g. 1234 gives 1200.
        /// </summary>
        public static int RoundToLowestHundreds(this int value)
        {
            return value / 100 * 100;
        }
    }
}
