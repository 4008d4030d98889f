namespace LPGFinderApp.Models
{
    /// <summary>
    /// An entry of the position page: the current GPS position or a saved address.
    /// </summary>
    public interface IPositionViewModel : IPosition
    {
    }
}
