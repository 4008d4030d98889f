/*
 * Wrapper whose stations field receives the service's JSON station array.
 */
namespace CaldaLix.LPGStationWebServiceAPI
{
  public class Stations
  {
    public Station[] stations;
  }
}
