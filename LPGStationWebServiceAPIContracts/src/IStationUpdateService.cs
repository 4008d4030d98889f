using System.Threading.Tasks;

namespace LPGStationWebServiceAPI.Contracts
{
    // <summary> Service to Update Station Prices </summary>
    public interface IStationUpdateService
    {
        // <summary> Updates the price (and updateDate) of the Station </summary>
        Task UpdateStationPriceAsync(IStation station);
    }
}
