/*
 * Issues and reads mystery codes, keeping them in the repository and in the distributed cache.
 * GetSceneCodeAsync creates a short-lived login scene code and caches it under a
 * LoginScenesCacheKey. CheckSceneCodeAsync later polls that cache entry for its status. GetAsync
 * reads ordinary codes through a MysteryCodesCacheKey, filling the cache from the repository on a
 * miss.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Domain.Repositories;
using QuaviNia.XTime.Helper;
using QuaviNia.XTime.Site.Common.Dtos;
using QuaviNia.XTime.Site.Common.Manager;
using QuaviNia.XTime.Site.Common.Public.Dtos;
using QuaviNia.XTime.Site.Enum.MysteryCode;
using QuaviNia.XTime.Site.Exceptions;
using QuaviNia.XTime.Caching.Extension;
using Volo.Abp.Uow;
using Microsoft.Extensions.Caching.Distributed;

namespace QuaviNia.XTime.Site.Common;

public class MysteryCodesPublicAppService : SiteAppService, IMysteryCodesPublicAppService
{
    private readonly IMysteryCodesRepository _mysteryCodesRepository;
    private readonly MysteryCodesManager _mysteryCodesManager;
    private readonly IRedisDistributedExtension _distributedCacheExtension;

    public MysteryCodesPublicAppService(IMysteryCodesRepository mysteryCodesRepository,MysteryCodesManager mysteryCodesManager, IRedisDistributedExtension distributedCacheExtension)
    {
        _mysteryCodesRepository = mysteryCodesRepository;
        _mysteryCodesManager = mysteryCodesManager;
        _distributedCacheExtension = distributedCacheExtension;
    }

    /// <summary>
    /// 插入密码表
    /// </summary>
    public virtual async Task<MysteryCodesCreateResponseDto> InsertNormalAsync(MysteryCodesCreateDto input)
    {
        var response = new MysteryCodesCreateResponseDto();

        // The code is built by RandomStringHelper.Create(8), and this path runs no uniqueness
        // check before the insert.
        var code = RandomStringHelper.Create(8);

        // The config is stored as a JSON string, and the current user's id is recorded with the
        // Normal type and the caller's expiry. No cache entry is written here, so GetAsync caches
        // the code on its first read.
        var model = await _mysteryCodesManager.CreateAsync(code, JsonHelper.SerializeObject(input.Config), this.CurrentUser.Id, MysteryCodeType.Normal, input.ExpirationDate).ConfigureAwait(false);
        model = await _mysteryCodesRepository.InsertAsync(model).ConfigureAwait(false);

        response = this.ObjectMapper.Map<MysteryCodes, MysteryCodesCreateResponseDto>(model);

        return response;
    }

    /// <summary>
    /// 获取登录场景值
    /// </summary>
    /// <returns></returns>
    [UnitOfWork]
    public virtual async Task<string> GetSceneCodeAsync()
    {
        var code = RandomStringHelper.Create(12);

        var cacheKey = new LoginScenesCacheKey(code).ToString();

        // Only an unexpired row with the same code counts as a clash; a matching row that has
        // already expired is ignored.
        var model = await _mysteryCodesRepository.FirstOrDefaultAsync(x => x.Code == code && x.ExpirationDate > DateTime.Now).ConfigureAwait(false);
        // On a clash the method throws rather than generating another code, so the caller has to
        // retry.
        if (model != null) throw new CodeAlreadyExistsErrorException(code);


        var config = new List<MysteryCodesConfigDto>();

        // The scene code starts with an empty config list, serialized to "[]", and has no owner.
        // It expires five minutes after creation.
        model = await _mysteryCodesManager.CreateAsync(code, JsonHelper.SerializeObject(config), null, MysteryCodeType.SceneCode, DateTime.Now.AddMinutes(5)).ConfigureAwait(false);
        model = await _mysteryCodesRepository.InsertAsync(model).ConfigureAwait(false);

        var cacheItem = ObjectMapper.Map<MysteryCodes, MysteryCodesCacheItem>(model);

        // The cache entry's absolute expiry equals the row's ExpirationDate, so the cache entry
        // and the database row lapse together.
        var distributedCacheEntryOptions = new DistributedCacheEntryOptions
        {
            AbsoluteExpiration = new DateTimeOffset(model.ExpirationDate)
        };

        await _distributedCacheExtension.SetStringAsync(cacheKey, JsonHelper.SerializeObject(cacheItem),distributedCacheEntryOptions).ConfigureAwait(false);

        return code;
    }

    /// <summary>
    /// 验证码
    /// </summary>
    /// <param name="code"></param>
    /// <returns></returns>
    [UnitOfWork]
    public virtual async Task<CheckSceneCodeResponseDto> CheckSceneCodeAsync(string code)
    {
        var cacheKey = new LoginScenesCacheKey(code).ToString();
        var cacheItemStr = await _distributedCacheExtension.GetStringAsync(cacheKey).ConfigureAwait(false);

        var response = new CheckSceneCodeResponseDto();
        // A missing entry means the code was never issued or its five minutes have passed, and
        // both cases report ScanFail.
        if (string.IsNullOrEmpty(cacheItemStr))
        {
            response.Status = Enum.SceneCodeStatus.ScanFail;
            return response;
        }

        var cache = JsonHelper.Deserialize<MysteryCodesCacheItem>(cacheItemStr);

        // An empty config string, or an entry that deserializes to null, is treated as not scanned
        // yet.
        if (cache == null || string.IsNullOrEmpty(cache.Config))
        {
            response.Status = Enum.SceneCodeStatus.WaitingForScan;
            return response;
        }

        var config = new List<MysteryCodesConfigDto>();
        config = JsonHelper.Deserialize<List<MysteryCodesConfigDto>>(cache.Config) ?? new List<MysteryCodesConfigDto>();

        // A freshly issued scene code lands here, because its "[]" config deserializes to an empty
        // list and so reports WaitingForScan.
        if (!config.Any())
        {
            response.Status = Enum.SceneCodeStatus.WaitingForScan;
            return response;
        }

        // Success needs the cached config to hold at least one entry.
        response.Status = Enum.SceneCodeStatus.Success;
        return response;
    }

    [UnitOfWork]
    public virtual async Task<MysteryCodesDto> GetAsync(string code)
    {
        var response = new MysteryCodesDto();

        var cacheKey = new MysteryCodesCacheKey(code).ToString();
        var cacheItemStr = await _distributedCacheExtension.GetStringAsync(cacheKey).ConfigureAwait(false);

        // Only a null result counts as a cache miss, and on a miss the repository lookup matches
        // the code without checking its expiry.
        if (cacheItemStr == null)
        {
            var model = await _mysteryCodesRepository.FirstOrDefaultAsync(x => x.Code == code).ConfigureAwait(false);
            // An unknown code throws DataNotExistsErrorException, and nothing is cached for it.
            if (model == null) throw new DataNotExistsErrorException("code");

            var cacheItem = this.ObjectMapper.Map<MysteryCodes, MysteryCodesCacheItem>(model);
            // The entry is written without expiry options, unlike the scene-code entry.
            await _distributedCacheExtension.SetStringAsync(cacheKey, JsonHelper.SerializeObject(cacheItem)).ConfigureAwait(false);

            response = this.ObjectMapper.Map<MysteryCodesCacheItem, MysteryCodesDto>(cacheItem);
        }
        else
        {
            var cacheItem = JsonHelper.Deserialize<MysteryCodesCacheItem>(cacheItemStr);

            response = this.ObjectMapper.Map<MysteryCodesCacheItem, MysteryCodesDto>(cacheItem);
        }
        return response;
    }
}
