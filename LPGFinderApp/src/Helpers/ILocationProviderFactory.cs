/*
 * Builds a LocationProvider for the given position entry.
 */
using LPGFinderApp.Models;

namespace LPGFinderApp.Helpers
{
    public interface ILocationProviderFactory
    {
        LocationProvider Create(IPositionViewModel position);
    }
}
