using System.Threading.Tasks;

namespace LPGStationWebServiceAPI.Contracts
{
    // <summary> This service gets GPS based stations</summary>
    public interface IStationService
    {
        // GetStationAsync <summary> Retrievs a stations collections based on gps location</summary>
        Task<IStation[]> GetStationsAsync(double latitude, double longitude, int radius);
    }
}
