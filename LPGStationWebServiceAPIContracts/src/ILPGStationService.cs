using System.Threading.Tasks;


namespace LPGStationWebServiceAPI.Contracts
{
    public interface ILpgStationService
    {
        // <summary> Get the Stations </summary>
        Task<IStation[]> GetStationsAsync(double latitude, double longitude, int radius);

        // <summary> Update LPG station Price Async </summary>
        Task UpdateStationPriceAsync(IStation station);

        // <summary> Add Comment on Station </summary>
        Task PutCommentOnStation(string comment);

        // <summary> Get the exact location using Address information </summary>
        Task<Location> GetLocationAsync(string street, string zip, string city, string country);

        // <summary> Propose a new LPG Station </summary>
        Task ProposeNewStation(IStation newStation);        
    }
}
