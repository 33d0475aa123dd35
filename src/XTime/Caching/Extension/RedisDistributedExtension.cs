using Microsoft.Extensions.Caching.Distributed;
using Volo.Abp.DependencyInjection;

namespace QuaviNia.XTime.Caching.Extension;

public class RedisDistributedExtension : IRedisDistributedExtension, ITransientDependency
{
    private readonly IDistributedCache _cache;

    public RedisDistributedExtension(IDistributedCache cache)
    {
        _cache = cache;
    }

    public Task<string> GetStringAsync(string key) => _cache.GetStringAsync(key);

    public Task SetStringAsync(string key, string value) => _cache.SetStringAsync(key, value);

    public Task SetStringAsync(string key, string value, DistributedCacheEntryOptions options) => _cache.SetStringAsync(key, value, options);

    public Task RemoveAsync(string key) => _cache.RemoveAsync(key);
}
