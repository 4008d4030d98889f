/*
 * Stored position preferences: whether GPS is used, whether a location is available, and the saved
 * addresses.
 */
using System.Collections.Generic;
using LPGFinderApp.Models;

namespace LPGFinderApp.Settings
{
    public interface IPositionSettings
    {
        bool UseGps { get; set; }
        bool IsLocationAvailable { get; set; }
        void SavePosition(IPosition position);
        IEnumerable<IPosition> LoadPositions();
    }
}
