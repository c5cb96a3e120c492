/*
 * Chooses whether a read may be served from cache or must go to the network.
 */
namespace GooglePlayGames.BasicApi
{
  public enum DataSource
  {
    ReadCacheOrNetwork = 0,
    ReadNetworkOnly = 1,
  }
}
