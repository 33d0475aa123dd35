using Microsoft.Extensions.Caching.Distributed;

namespace QuaviNia.XTime.Caching.Extension;

public interface IRedisDistributedExtension
{
    Task<string> GetStringAsync(string key);
    Task SetStringAsync(string key, string value);
    Task SetStringAsync(string key, string value, DistributedCacheEntryOptions options);
    Task RemoveAsync(string key);
}
