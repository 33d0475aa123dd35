/*
 * Admin service for applications: it reads one by id, creates and edits them through
 * ApplicationsManager and then saves them through IApplicationsRepository, and returns a filtered
 * page for one site. Both writes go manager first and repository second, so the manager builds or
 * changes the entity and the repository stores it. Each result is the entity mapped to a DTO with
 * ObjectMapper. Every call needs Site.Admin.Applications, and create and update each also need
 * their own narrower permission.
 */
using System.Linq;
using Volo.Abp.Domain.Repositories;
using QuaviNia.XTime.Site.Exceptions;
using QuaviNia.XTime.Site.Site;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Identity;
using Volo.Abp.PermissionManagement;
using Microsoft.AspNetCore.Authorization;
using Volo.Abp.Domain.Entities;
using QuaviNia.XTime.Site.Application;
using QuaviNia.XTime.Site.Application.Admin.Dtos;
using QuaviNia.XTime.Site.Application.Manager;

namespace QuaviNia.XTime.Site.Admin.Application
{
    /// <summary>
    /// 应用
    /// </summary>
    [Authorize("Site.Admin.Applications")]
    public class ApplicationsAdminAppService : SiteAppService, IApplicationsAdminAppService
    {
        private readonly ISitesRepository _sitesRepository;

        private readonly IApplicationsRepository _applicationsRepository;
        /// <summary>
        /// Builds new entities and applies edits; the repository only stores what this returns.
        /// </summary>
        private readonly ApplicationsManager _applicationsManager;

        public ApplicationsAdminAppService(ISitesRepository sitesRepository, ApplicationsManager sitesManager, IApplicationsRepository applicationsRepository, ApplicationsManager applicationsManager)
        {
            _sitesRepository = sitesRepository;
            _applicationsRepository = applicationsRepository;
            _applicationsManager = applicationsManager;
        }
        /// <summary>
        /// 获取应用
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public virtual async Task<ApplicationsDto> GetAsync(Guid id)
        {
            ApplicationsDto response = new ApplicationsDto();
            // A null result becomes DataNotExistsErrorException carrying the parameter name "id".
            var model = (await _applicationsRepository.GetAsync(id)) ?? throw new DataNotExistsErrorException(nameof(id));
            response = ObjectMapper.Map<Applications, ApplicationsDto>(model);
            return response;
        }
        /// <summary>
        /// 新增应用
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        [Authorize("Site.Admin.Applications.Create")]
        public virtual async Task<ApplicationsCreateResponseDto> InsertAsync(ApplicationsCreateDto input)
        {
            ApplicationsCreateResponseDto response = new ApplicationsCreateResponseDto();
            // The manager builds the entity from every create field, including SiteId and Type,
            // before anything is saved.
            var model = await _applicationsManager.CreateAsync(input.SiteId, input.Name, input.Code, input.Synopsis, input.Status, input.Type, input.Sort);
            // The entity returned by the insert, not the one built above, is mapped into the
            // response.
            model = await _applicationsRepository.InsertAsync(model);

            response = ObjectMapper.Map<Applications, ApplicationsCreateResponseDto>(model);
            return response;
        }

        /// <summary>
        /// 编辑应用
        /// </summary>
        /// <param name="id"></param>
        /// <param name="input"></param>
        /// <returns></returns>
        [Authorize("Site.Admin.Applications.Update")]
        public virtual async Task<ApplicationsUpdateResponseDto> UpdateAsync(Guid id, ApplicationsUpdateDto input)
        {
            ApplicationsUpdateResponseDto response = new ApplicationsUpdateResponseDto();

            // Unlike create, SiteId and Type are not passed, so this path offers no way to change
            // them; the manager finds the record by id.
            var model = await _applicationsManager.UpdateAsync(id, input.Name, input.Code, input.Synopsis, input.Status, input.Sort);
            // Saves the entity the manager changed, and the response is mapped from what this
            // returns.
            model = await _applicationsRepository.UpdateAsync(model);

            response = ObjectMapper.Map<Applications, ApplicationsUpdateResponseDto>(model);

            return response;
        }
        /// <summary>
        ///  获取应用分页
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public virtual async Task<PagedResultDto<ApplicationsPageResponseDto>> GetPageAsync(ApplicationsPageRequestDto input)
        {
            PagedResultDto<ApplicationsPageResponseDto> response = new PagedResultDto<ApplicationsPageResponseDto>();
            // Sets the paging window: for example, PageSize 10 with a skip count of 20 returns
            // rows 21 to 30 of the filtered list.
            var query = new PagedAndSortedResultRequestDto
            {
                MaxResultCount = input.PageSize,
                SkipCount = input.GetSkipCount()
            };

            var queryable = await _applicationsRepository.GetQueryableAsync();
            // Keeps only this site's applications, highest Sort first. The status filter applies
            // only when Status has a value and the name filter only when Keyword is non-empty, so
            // with neither set every application of the site is listed.
            var queryAbleResult = queryable.Where(applications => applications.SiteId == input.SiteId).OrderByDescending(applications => applications.Sort)
                .WhereIf(input.Status != null, x => x.Status == input.Status)
                .WhereIf(!string.IsNullOrEmpty(input.Keyword), x => x.Name.Contains(input.Keyword));
            //获取总页数
            var totalCount = queryAbleResult.Count();
            //分页
            List<Applications> result = queryAbleResult.PageBy(query).ToList();

            var list = ObjectMapper.Map<List<Applications>, List<ApplicationsPageResponseDto>>(result);

            response = new PagedResultDto<ApplicationsPageResponseDto>(totalCount, list);

            return response;
        }
    }
}
