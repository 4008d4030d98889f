using System.Threading.Tasks;

namespace LPGStationWebServiceAPI.Contracts
{
    // <summary> GeoCoding Service to get Locations </summary>
    public interface ILocationService
    {
        // <summary> Get the current Location Async </summary>
        Task<Location> GetLocation();
    }
}
