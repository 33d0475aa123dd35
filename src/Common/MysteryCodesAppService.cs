/*
 * Lets a signed-in user get their own permanent mystery code, and lets them claim a scene code
 * after scanning it. Both methods first read a JSON-serialized MysteryCodesCacheItem from the
 * distributed cache extension and fall back to the repository. They write the cache after any
 * database change. Claiming a scene code expects a cache entry to exist already under its
 * LoginScenesCacheKey; the method adds the current user's id to the code's config in the database
 * and rewrites that entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaviNia.XTime.Site.Common;
using Volo.Abp.Domain.Repositories;
using Microsoft.AspNetCore.Authorization;
using Volo.Abp.Application.Services;
using Volo.Abp.Application.Dtos;
using QuaviNia.XTime.Site.Enum.Common;
using AlibabaCloud.SDK.Dysmsapi20170525.Models;
using QuaviNia.XTime.Helper;
using Volo.Abp.Identity;
using Microsoft.Extensions.Caching;
using Microsoft.Extensions.Caching.Distributed;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using System.Net.NetworkInformation;
using System.Linq.Expressions;
using Volo.Abp.Security.Claims;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Localization;
using System.Security.Claims;
using Qiniu.Util;
using Volo.Abp.MultiTenancy;
using QuaviNia.XTime.Caching.Extension;
using QuaviNia.XTime.Site.Common.Dtos;
using QuaviNia.XTime.Site.Common.App.Dtos;
using Volo.Abp.Uow;
using QuaviNia.XTime.Site.Common.Manager;
using QuaviNia.XTime.Site.Exceptions;
using QuaviNia.XTime.Site.Enum;
using QuaviNia.XTime.Site.Enum.MysteryCode;

namespace QuaviNia.XTime.Site.Common
{
    [Authorize]
    public class MysteryCodesAppService: SiteAppService, IMysteryCodesAppService
    {
        private readonly IMysteryCodesRepository _mysteryCodesRepository;
        private readonly MysteryCodesManager _mysteryCodesManager;
        private readonly IRedisDistributedExtension _distributedCacheExtension;


        public MysteryCodesAppService(
            IMysteryCodesRepository mysteryCodesRepository,
            MysteryCodesManager mysteryCodesManager,
            IRedisDistributedExtension distributedCacheExtension)
        {
            _mysteryCodesRepository = mysteryCodesRepository;
            _mysteryCodesManager = mysteryCodesManager;
            _distributedCacheExtension = distributedCacheExtension;
        }


        /// <summary>
        /// 通过Token获得当前用户的编码,如果没有 直接生存一个永久有效的固定用户固定编码
        /// </summary>
        public virtual async Task<MysteryCodesDto> GetCurrentUserCodeAsync()
        {
            var response= new MysteryCodesDto();

            // CurrentUser.Id.Value throws when the caller has no user id, so this method needs an
            // authenticated user.
            var cacheKey = new MysteryCodesCurrentUserCacheKey(CurrentUser.Id.Value).ToString();
           var cacheItemStr= await  _distributedCacheExtension.GetStringAsync(cacheKey);
            // On a cache hit the database is not touched, and the cached code is returned as it
            // is.
            if (cacheItemStr == null)
            {
                var model =
        await _mysteryCodesRepository.FirstOrDefaultAsync(x => x.UserId == CurrentUser.Id&&x.Type==MysteryCodeType.永久编码);


                // A user with no permanent code gets one created: an 8-character random code whose
                // config holds a single UserId entry, with DateTime.MaxValue as the expiry.
                if (model == null)
                {
                    var code = RandomStringHelper.Create(8, "123456789abcdefghijklmnpqrstuvwxyzABCDEFGHIJKLMNPQRSTUVWXYZ");
                    var config = new List<MysteryCodesConfigDto>();
                    config.Add(new MysteryCodesConfigDto { Key = "UserId", Value = CurrentUser.Id.ToString() });
                    model = await _mysteryCodesManager.CreateAsync(code, JsonHelper.SerializeObject(config), CurrentUser.Id.Value, MysteryCodeType.永久编码, DateTime.MaxValue);

                    model = await _mysteryCodesRepository.InsertAsync(model);
                }

                // The cache is written whether the code was found or just created. The response is
                // mapped from the cache item, so both branches return the same shape as a cache
                // hit.
                var cacheItem = ObjectMapper.Map<MysteryCodes, MysteryCodesCacheItem>(model);
                await _distributedCacheExtension.SetStringAsync(cacheKey, JsonHelper.SerializeObject(cacheItem));
                response = ObjectMapper.Map<MysteryCodesCacheItem, MysteryCodesDto>(cacheItem);
            }
            else
            {
                var cacheItem = JsonHelper.Deserialize<MysteryCodesCacheItem>(cacheItemStr);
                response = ObjectMapper.Map<MysteryCodesCacheItem, MysteryCodesDto>(cacheItem);
            }

            return response;
        }

        /// <summary>
        /// 扫二维码成功,注销神秘码 设置对应的userId
        /// </summary>
        /// <param name="input"></param>
        [UnitOfWork]
        public virtual async Task<SceneCodeStatus> WriteOffSceneCodeAsync(WriteOffSceneCodeRequestDto input)
        {
            // The scene code's entry must already be in the cache. A missing or empty entry, or
            // one that does not deserialize, is reported as CodeHasBeenUse.
            var cacheKey = new LoginScenesCacheKey(input.SceneCode).ToString();
            var cacheItemStr = await  _distributedCacheExtension.GetStringAsync(cacheKey);

            if (string.IsNullOrEmpty(cacheItemStr))
            {
            return    SceneCodeStatus.CodeHasBeenUse;
            }

            var cache = JsonHelper.Deserialize<MysteryCodesCacheItem>(cacheItemStr);

            if (cache == null)
            {
                return SceneCodeStatus.CodeHasBeenUse;
            }

            var config = new List<MysteryCodesConfigDto>();

            // A config that deserializes to null is treated as empty.
            config = JsonHelper.Deserialize<List<MysteryCodesConfigDto>>(cache.Config) ?? new List<MysteryCodesConfigDto>();
            
            // Any existing config entry ends the call with Success and leaves the record and the
            // cache unchanged, so only a code with an empty config gets claimed.
            if (config != null && config.Any())
            {
                return SceneCodeStatus.Success;
            }


            // Only a record whose ExpirationDate is later than the local current time can be
            // claimed; an expired or unknown code returns CodeHasBeenUse.
            var model =
await _mysteryCodesRepository.FirstOrDefaultAsync(x => x.Code == input.SceneCode&&x.ExpirationDate>DateTime.Now);

            if (model == null)
            {
                return SceneCodeStatus.CodeHasBeenUse;
            }


            // The current user's id is appended as a UserId entry, the same key the permanent
            // codes use, and saved as the record's new config.
            config.Add(new MysteryCodesConfigDto{ Key= "UserId",Value=CurrentUser.Id.ToString()});
            model.SetConfig(JsonHelper.SerializeObject(config));

            model = await _mysteryCodesRepository.UpdateAsync(model);
            var cacheItem = ObjectMapper.Map<MysteryCodes, MysteryCodesCacheItem>(model);
            // The rewritten cache entry expires at the record's ExpirationDate, the same moment
            // after which the database lookup above stops matching the code.
            var entry = new DistributedCacheEntryOptions()
            {
                // 绝对过期
                AbsoluteExpiration = new DateTimeOffset(model.ExpirationDate)
            };
            await _distributedCacheExtension.SetStringAsync(cacheKey, JsonHelper.SerializeObject(cacheItem), entry);
            return SceneCodeStatus.Success;
        }

        
    }
}
