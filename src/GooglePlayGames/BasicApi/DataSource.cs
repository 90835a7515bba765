namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Supported data sources.  This is used in data fetch methods
    /// to indicate under what conditions the data should be returned.
    /// </summary>
    public enum DataSource
    {
        /// <summary>
        /// Resolve the request using the cache, or if the cache data does not exist, then
        /// resolve it from the network.  This may result in a result being resolved twice.
        /// </summary>
        ReadCacheOrNetwork,

        /// <summary>
        /// Resolve the request using the server.  This will block on the server response.
        /// </summary>
        ReadNetworkOnly
    }
}
