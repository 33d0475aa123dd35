/*
 * Admin endpoints for logistics companies, open to any authenticated caller: fetch one by id, page
 * through them with an optional name keyword, create and edit. Writes go through
 * LogisticsCompaniesManager, which builds or updates the entity from the input fields, and then
 * the repository persists it. The saved entity is mapped to a response DTO, so the caller sees the
 * stored values. Reads query the repository directly and map entities to DTOs.
 */
using System;
using System.Collections.Generic;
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
using Volo.Abp.Uow;
using Volo.Abp.ObjectMapping;
using QuaviNia.XTime.Site.Common.Manager;

namespace QuaviNia.XTime.Site.Common
{
    [Authorize]
    public class LogisticsCompaniesAdminAppService: ApplicationService, ILogisticsCompaniesAdminAppService
    {
        /// <summary>
        /// Used for every read and for persisting the entities the manager returns.
        /// </summary>
        private readonly ILogisticsCompaniesRepository _logisticsCompaniesRepository;
        /// <summary>
        /// Builds new entities and applies edits to existing ones; its results are saved by the
        /// repository in the step that follows each call.
        /// </summary>
        private readonly LogisticsCompaniesManager _logisticsCompaniesManager;

        public LogisticsCompaniesAdminAppService(
            ILogisticsCompaniesRepository logisticsCompaniesRepository,
            LogisticsCompaniesManager logisticsCompaniesManager)
        {
            this._logisticsCompaniesRepository = logisticsCompaniesRepository;
            _logisticsCompaniesManager = logisticsCompaniesManager;
        }

        #region 基础方法
        /// <summary>
        /// ByGetAsync的详情接口
        /// </summary>
        public virtual async Task<LogisticsCompaniesDto> GetAsync(Guid id)
        {
            var response = new LogisticsCompaniesDto();

            #region 获取表记录
            // The repository's GetAsync throws when no company has this id, so the caller gets an
            // error rather than an empty DTO.
            var model =
                await _logisticsCompaniesRepository.GetAsync(id);
            #endregion

            response = ObjectMapper.Map<LogisticsCompanies, LogisticsCompaniesDto>(model);
            return response;
        }

        /// <summary>
        /// ByGetPage的分页查询
        /// </summary>
        public virtual async Task<PagedResultDto<LogisticsCompaniesPageDto>> GetPageAsync(LogisticsCompaniesPageRequestDto input)
        {
            var response = new PagedResultDto<LogisticsCompaniesPageDto>();

            #region 构造分页请求
            var requestDto = new PagedAndSortedResultRequestDto();
            requestDto.MaxResultCount = input.PageSize; // 每页大小
            requestDto.SkipCount = input.GetSkipCount(); // 跳过记录数
            #endregion

            var query = await _logisticsCompaniesRepository.GetQueryableAsync();
            // A null or empty keyword skips the name filter; otherwise any company whose name
            // contains the keyword matches. Results are ordered by Sort, largest first.
            query = query
                 .WhereIf(!string.IsNullOrEmpty(input.Keyword), s => s.Name.Contains(input.Keyword))
                 .OrderByDescending(x => x.Sort);

            // Counted before paging, so the total covers every matching company: with a page size
            // of 10 and 25 matches, the page holds at most 10 rows while the total is 25.
            var count = query.Count();

            // 分页
            var request = query
                .PageBy(requestDto);
            var list = request.ToList();
            var dtos = ObjectMapper.Map<List<LogisticsCompanies>, List<LogisticsCompaniesPageDto>>(list);

            response = new PagedResultDto<LogisticsCompaniesPageDto>(
                count,
                dtos
            );
            return response;
        }

        /// <summary>
        /// ByInsert的新增
        /// </summary>
        public virtual async Task<LogisticsCompaniesCreateResponseDto> InsertAsync(LogisticsCompaniesCreateDto input)
        {
            LogisticsCompaniesCreateResponseDto response =
                new LogisticsCompaniesCreateResponseDto();


            var model = await _logisticsCompaniesManager.CreateAsync(input.Name, input.Code, input.ICO, input.Logo, input.Synopsis, input.Sort, input.Status);
            // The returned instance is the one that gets mapped, so any values set during the
            // insert appear in the response.
            model = await _logisticsCompaniesRepository.InsertAsync(model);

            response = ObjectMapper.Map<LogisticsCompanies, LogisticsCompaniesCreateResponseDto>(model);
            return response;
        }

        /// <summary>
        /// ByUpdate的编辑
        /// </summary>
        public virtual async Task<LogisticsCompaniesUpdateResponseDto> UpdateAsync(Guid id, LogisticsCompaniesUpdateDto input)
        {
            LogisticsCompaniesUpdateResponseDto response =
                new LogisticsCompaniesUpdateResponseDto();

            // The manager takes the id, so it locates the existing record and applies the new
            // field values before the repository saves the change.
            var model = await _logisticsCompaniesManager.UpdateAsync(id, input.Name, input.Code, input.ICO, input.Logo, input.Synopsis, input.Sort, input.Status);
            model = await _logisticsCompaniesRepository.UpdateAsync(model);

            response = ObjectMapper.Map<LogisticsCompanies, LogisticsCompaniesUpdateResponseDto>(model);

            return response;
        }
        #endregion
    }
}
