// Stand-in for Volo.Abp.Caching: a typed distributed cache stored through Microsoft's IDistributedCache as JSON.
using Microsoft.Extensions.Caching.Distributed;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using Volo.Abp.Modularity;

namespace Volo.Abp.Caching
{
    public interface IDistributedCache<TCacheItem> where TCacheItem : class
    {
        TCacheItem Get(string key, bool? hideErrors = null, bool considerUow = false);
        Task<TCacheItem> GetAsync(string key, bool? hideErrors = null, bool considerUow = false, CancellationToken token = default);
        void Set(string key, TCacheItem value, DistributedCacheEntryOptions options = null, bool? hideErrors = null, bool considerUow = false);
        Task SetAsync(string key, TCacheItem value, DistributedCacheEntryOptions options = null, bool? hideErrors = null, bool considerUow = false, CancellationToken token = default);
        Task RemoveAsync(string key, bool? hideErrors = null, bool considerUow = false, CancellationToken token = default);
    }

    public class DistributedCache<TCacheItem> : IDistributedCache<TCacheItem> where TCacheItem : class
    {
        private readonly IDistributedCache _cache;

        public DistributedCache(IDistributedCache cache)
        {
            _cache = cache;
        }

        /// <summary>
        /// hideErrors and considerUow are ignored, so cache errors always propagate and writes are
        /// never held for the unit of work; ABP hides errors by default and can defer writes.
        /// </summary>
        public TCacheItem Get(string key, bool? hideErrors = null, bool considerUow = false)
            => Deserialize(_cache.GetString(Normalize(key)));

        public async Task<TCacheItem> GetAsync(string key, bool? hideErrors = null, bool considerUow = false, CancellationToken token = default)
            => Deserialize(await _cache.GetStringAsync(Normalize(key), token));

        /// <summary>
        /// With no options given, entries here never expire, whereas ABP falls back to its global
        /// cache entry options.
        /// </summary>
        public void Set(string key, TCacheItem value, DistributedCacheEntryOptions options = null, bool? hideErrors = null, bool considerUow = false)
            => _cache.SetString(Normalize(key), JsonConvert.SerializeObject(value), options ?? new DistributedCacheEntryOptions());

        public Task SetAsync(string key, TCacheItem value, DistributedCacheEntryOptions options = null, bool? hideErrors = null, bool considerUow = false, CancellationToken token = default)
            => _cache.SetStringAsync(Normalize(key), JsonConvert.SerializeObject(value), options ?? new DistributedCacheEntryOptions(), token);

        public Task RemoveAsync(string key, bool? hideErrors = null, bool considerUow = false, CancellationToken token = default)
            => _cache.RemoveAsync(Normalize(key), token);

        private static string Normalize(string key) => $"c:{typeof(TCacheItem).FullName},k:{key}";

        private static TCacheItem Deserialize(string json) => json == null ? null : JsonConvert.DeserializeObject<TCacheItem>(json);
    }

    public class AbpCachingModule : AbpModule
    {
        public override void ConfigureServices(ServiceConfigurationContext context)
        {
            context.Services.AddDistributedMemoryCache();
            context.Services.AddSingleton(typeof(IDistributedCache<>), typeof(DistributedCache<>));
        }
    }
}
