/*
 * Admin service for advert spaces: it reads one space, reads a filtered page of spaces with their
 * site and client display names, pages adverts joined to their space, and creates, updates and
 * deletes spaces. Creates and updates go through AdvertSpacesManager, while reads and deletes use
 * the repositories directly. Update and delete then remove the space's adverts cache entry, keyed
 * by AdvertSpaceAdvertsCacheKey, so later reads rebuild it. The class-level policy guards every
 * method, and each write also needs its own Create, Update or Delete policy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Domain.Repositories;
using Microsoft.AspNetCore.Authorization;
using Microsoft.EntityFrameworkCore;
using QuaviNia.XTime.Site.Advert.Manager;
using QuaviNia.XTime.Caching.Extension;
using QuaviNia.XTime.Site.Application;
using QuaviNia.XTime.Site.Exceptions;

namespace QuaviNia.XTime.Site.Advert
{
    /// <summary>
    /// 推荐位-管理端
    /// </summary>
    [Authorize("Site.Admin.AdvertSpaces")]
    public class AdvertSpacesAdminAppService : SiteAppService, IAdvertSpacesAdminAppService
    {
        private readonly IAdvertSpacesRepository _advertSpacesRepository;
        private readonly AdvertSpacesManager _advertSpacesManager;
        private readonly IAdvertsRepository _advertsRepository;
        private readonly IApplicationsRepository _applicationsRepository;
        private readonly IApplicationClientsRepository _applicationClientsRepository;
        /// <summary>
        /// 缓存
        /// </summary>
        private readonly IRedisDistributedExtension _distributedCacheExtension;
        public AdvertSpacesAdminAppService(
            IAdvertSpacesRepository advertSpacesRepository,
            AdvertSpacesManager advertSpacesManager,
            IAdvertsRepository advertsRepository,
            IApplicationsRepository applicationsRepository,
            IApplicationClientsRepository applicationClientsRepository,
            IRedisDistributedExtension distributedCacheExtension)
        {
            _advertSpacesRepository = advertSpacesRepository;
            _advertSpacesManager = advertSpacesManager;
            _advertsRepository = advertsRepository;
            _applicationsRepository = applicationsRepository;
            _applicationClientsRepository = applicationClientsRepository;
            _distributedCacheExtension = distributedCacheExtension;
        }
        /// <summary>
        /// 根据推荐位Id获取推荐位详情
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        /// <exception cref="DataNotExistsErrorException"></exception>
        public virtual async Task<Admin.Dtos.AdvertSpacesDto> GetAsync(Guid id)
        {
            Admin.Dtos.AdvertSpacesDto response = new();
            var advertSpace = await _advertSpacesRepository.FirstOrDefaultAsync(x => x.Id == id);
            // A missing id throws DataNotExistsErrorException carrying the parameter name instead
            // of returning null.
            if (advertSpace == null) throw new DataNotExistsErrorException(nameof(id));
            response = ObjectMapper.Map<AdvertSpaces, Admin.Dtos.AdvertSpacesDto>(advertSpace);
            return response;
        }
        /// <summary>
        /// 根据条件分页获取推荐位列表
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public virtual async Task<PagedResultDto<Admin.Dtos.AdvertSpacesPageDto>> GetPageAsync(Admin.Dtos.AdvertSpacePageRequestDto input)
        {
            var query = await _advertSpacesRepository.GetQueryableAsync();
            // The application and client queryables are only queried later, and only when the page
            // has rows.
            var applicationQuery = await _applicationsRepository.GetQueryableAsync();
            var applicationClients = await _applicationClientsRepository.GetQueryableAsync();
            // The client filter applies only when ClientId is non-empty, and ToGuid converts it
            // for the comparison.
            query = query.WhereIf(input.ClientId.IsNotNullOrEmpty(), x => x.ApplicationClientId == input.ClientId.ToGuid());
            // The count is taken before paging, so TotalCount covers every page while Items holds
            // at most MaxResultCount rows, with the newest spaces first.
            var advertSpacesCount = await query.CountAsync();
            var advertSpacesList = await query.OrderByDescending(x => x.CreationTime).PageBy(input.SkipCount, input.MaxResultCount).ToListAsync();
            var response = new PagedResultDto<Admin.Dtos.AdvertSpacesPageDto>(advertSpacesCount, new List<Admin.Dtos.AdvertSpacesPageDto>());
            if (advertSpacesList.IsNotNullOrEmpty())
            {
                // Names and client ids from the whole page go into two batch queries rather than
                // one per row; a page of 10 spaces costs two extra queries, not 20.
                var applicationNames = advertSpacesList.Where(x => !string.IsNullOrEmpty(x.ApplicationName)).Select(x => x.ApplicationName).ToList();
                var appSiteList = await applicationQuery.Where(x => applicationNames.Contains(x.Name)).ToListAsync();
                var applicationIds = advertSpacesList.Where(x => x.ApplicationClientId != null).Select(x => x.ApplicationClientId).ToList();
                var appClientList = await applicationClients.Where(x => applicationIds.Contains(x.Id)).ToListAsync();
                foreach (var item in advertSpacesList)
                {
                    var temp = ObjectMapper.Map<AdvertSpaces, Admin.Dtos.AdvertSpacesPageDto>(item);
                    if (item.ApplicationName.IsNotNullOrEmpty())
                    {
                        // If a space's application or client is not found, its display name stays
                        // unset and the row is still returned.
                        var appSitInfo = appSiteList.FirstOrDefault(x => x.Name == item.ApplicationName);
                        if (appSitInfo != null) { temp.AppSiteName = appSitInfo.DisplayName; }
                    }
                    if (item.ApplicationClientId.HasValue)
                    {
                        var appClientInfo = appClientList.FirstOrDefault(x => x.Id == item.ApplicationClientId);
                        if (appClientInfo != null) { temp.AppClientName = appClientInfo.Name; }
                    }
                    response.Items.Add(temp);
                }
            }

            return response;
        }
        /// <summary>
        /// 根据推荐位编码获取推荐列表
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public virtual async Task<PagedResultDto<Admin.Dtos.AdvertsPageDto>> SelectAdvertAsync(Admin.Dtos.AdvertPageAdminRequest input)
        {
            var query = await _advertsRepository.GetQueryableAsync();
            var advertSpaceQuery = await _advertSpacesRepository.GetQueryableAsync();
            // This is a left join, so an advert whose AdvertSpaceID matches no space still
            // appears, with AdvertSpaces null.
            var queryWithDetails = (from x in query
                                    join y in advertSpaceQuery on x.AdvertSpaceID equals y.Id into xy
                                    from yd in xy.DefaultIfEmpty()
                                    select new { Adverts = x, AdvertSpaces = yd });
            // When a code is given, adverts with no matching space drop out, because their space
            // code cannot equal the code; without a code every advert is listed.
            queryWithDetails = queryWithDetails.WhereIf(input.AdvertSpaceCode.IsNotNullOrEmpty(), x => x.AdvertSpaces.Code == input.AdvertSpaceCode);
            var advertSpacesCount = await queryWithDetails.CountAsync();
            // Higher Sort values come first, and the count above is taken before paging.
            var advertSpacesList = await queryWithDetails.OrderByDescending(x => x.Adverts.Sort).PageBy(input.SkipCount, input.MaxResultCount).ToListAsync();
            var response = new PagedResultDto<Admin.Dtos.AdvertsPageDto>(advertSpacesCount, new List<Admin.Dtos.AdvertsPageDto>());
            if (advertSpacesList.IsNotNullOrEmpty())
            {
                foreach (var item in advertSpacesList)
                {
                    var temp = ObjectMapper.Map<Adverts, Admin.Dtos.AdvertsPageDto>(item.Adverts);
                    // This null check covers adverts that matched no space through the left join;
                    // their SpaceName stays unset.
                    if (item.AdvertSpaces != null)
                    {
                        temp.SpaceName = item.AdvertSpaces.Title;
                    }
                    response.Items.Add(temp);
                }
            }

            return response;
        }
        /// <summary>
        /// 新增推荐位
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        [Authorize("Site.Admin.AdvertSpaces.Create")]
        public virtual async Task<Admin.Dtos.AdvertSpacesCreateResponseDto> InsertAsync(Admin.Dtos.AdvertSpacesCreateDto input)
        {
            Admin.Dtos.AdvertSpacesCreateResponseDto response = new();
            // The manager builds and returns the new entity from the input fields, and unlike
            // update and delete, no cache entry is removed here.
            var model = await _advertSpacesManager.CreateAsync(input.ApplicationClientId, input.Title, input.Code, input.Height, input.Width, input.AdvertSpaceType, input.Status, input.Sort);
            response = ObjectMapper.Map<AdvertSpaces, Admin.Dtos.AdvertSpacesCreateResponseDto>(model);
            return response;
        }
        /// <summary>
        /// 修改推荐位
        /// </summary>
        /// <param name="id"></param>
        /// <param name="input"></param>
        /// <returns></returns>
        [Authorize("Site.Admin.AdvertSpaces.Update")]
        public virtual async Task<Admin.Dtos.AdvertSpacesUpdateResponseDto> UpdateAsync(Guid id, Admin.Dtos.AdvertSpacesUpdateDto input)
        {
            Admin.Dtos.AdvertSpacesUpdateResponseDto response = new();
            // The manager applies the changed fields to space id and returns the updated entity,
            // which is mapped into the response.
            var model = await _advertSpacesManager.UpdateAsync(id, input.Title, input.Status,input.Height,input.Width, input.Sort);
            response = ObjectMapper.Map<AdvertSpaces, Admin.Dtos.AdvertSpacesUpdateResponseDto>(model);
            // The cache is cleared only after the manager's update returns, so if it throws, the
            // cached adverts for this space stay in place.
            var cacheKey = new AdvertSpaceAdvertsCacheKey(id);
            await _distributedCacheExtension.RemoveAsync(cacheKey.ToString());
            return response;
        }

        /// <summary>
        /// 删除推荐位
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [Authorize("Site.Admin.AdvertSpaces.Delete")]
        public virtual async Task<Admin.Dtos.AdvertSpacesDeleteResponseDto> DeleteAsync(Guid id)
        {
            Admin.Dtos.AdvertSpacesDeleteResponseDto response = new();
            // The space's adverts are deleted before the space itself, so no advert is left
            // pointing at a removed space id.
            await _advertsRepository.DeleteAsync(x => x.AdvertSpaceID == id);
            await _advertSpacesRepository.DeleteAsync(id);
            // Result is true whenever both deletes finish without throwing, even if nothing
            // matched the id.
            response = new Admin.Dtos.AdvertSpacesDeleteResponseDto() { Result = true };
            var cacheKey = new AdvertSpaceAdvertsCacheKey(id);
            // Removing the per-space adverts cache last stops readers getting the deleted space's
            // adverts from the cache.
            await _distributedCacheExtension.RemoveAsync(cacheKey.ToString());
            return response;
        }
    }
}
