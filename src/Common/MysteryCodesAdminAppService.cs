/*
 * Admin operations on mystery codes: create one with a fresh random code, look one up by its code,
 * and delete by code. Creation serializes the input config to JSON and passes it, with the user,
 * type and expiry, to MysteryCodesManager; the repository then stores the result. Lookups and
 * deletes go straight to the repository and match on the Code column only.
 */
using System;
using System.Linq;
using QuaviNia.XTime.Site.Common;
using Volo.Abp.Domain.Repositories;
using Microsoft.AspNetCore.Authorization;
using Volo.Abp.Application.Services;
using Volo.Abp.Application.Dtos;
using QuaviNia.XTime.Site.Common.Admin.Dtos;
using QuaviNia.XTime.Site.Enum.Common;
using AlibabaCloud.SDK.Dysmsapi20170525.Models;
using QuaviNia.XTime.Helper;
using Volo.Abp.Identity;
using Microsoft.Extensions.Caching;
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
using Volo.Abp.Uow;
using QuaviNia.XTime.Site.Common.Manager;
using QuaviNia.XTime.Site.Exceptions;

namespace QuaviNia.XTime.Site.Common
{
    [Authorize]
    public class MysteryCodesAdminAppService: SiteAppService, IMysteryCodesAdminAppService
    {
        private readonly IMysteryCodesRepository _mysteryCodesRepository;
        private readonly MysteryCodesManager _mysteryCodesManager;


        public MysteryCodesAdminAppService(
            IMysteryCodesRepository mysteryCodesRepository,
            MysteryCodesManager mysteryCodesManager)
        {
            _mysteryCodesRepository = mysteryCodesRepository;
            _mysteryCodesManager = mysteryCodesManager;
        }

        /// <summary>
        /// ByInsert的新增
        /// </summary>
        public virtual async Task<MysteryCodesCreateResponseDto> InsertAsync(MysteryCodesCreateDto input)
        {
            MysteryCodesCreateResponseDto response =
                new MysteryCodesCreateResponseDto();


            // Each new record gets an 8-character code drawn at random from this alphabet; the
            // user service uses the same generator and alphabet for permanent codes.
            var code = RandomStringHelper.Create(8, "123456789abcdefghijklmnpqrstuvwxyzABCDEFGHIJKLMNPQRSTUVWXYZ");

            // The config is stored as a JSON string, so the entity keeps the config exactly as the
            // caller sent it.
            var model = await _mysteryCodesManager.CreateAsync(code, JsonHelper.SerializeObject(input.Config), input.UserId, input.Type, input.ExpirationDate);
            model = await _mysteryCodesRepository.InsertAsync(model);

            response = ObjectMapper.Map<MysteryCodes, MysteryCodesCreateResponseDto>(model);
            return response;
        }

        /// <summary>
        /// 通过神秘码或得内容
        /// </summary>
        public virtual async Task<MysteryCodesDto> GetAsync(string code)
        {
            var response = new MysteryCodesDto();

            #region 获取表记录
            // When more than one record shares a code, only the first match is returned.
            var model =
                await _mysteryCodesRepository.FirstOrDefaultAsync(x => x.Code == code);
            #endregion

            if (model == null)
            {
                // A missing code raises a DataNotExistsErrorException naming the code parameter
                // instead of returning a null result.
                throw new DataNotExistsErrorException(nameof(code));
            }

            response = ObjectMapper.Map<MysteryCodes, MysteryCodesDto>(model);
            return response;
        }

        /// <summary>
        /// 删除公共编码 ，不区分编码类型
        /// </summary>
        public async virtual Task DeleteAsync(string code)
        {
            // Every record with this code is removed, whatever its type; the call does not report
            // whether any record matched.
            await _mysteryCodesRepository.DeleteAsync(x => x.Code == code);
        }
    }
}
