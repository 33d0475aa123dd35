/*
 * Serves authenticated administrators who read, page, create, edit, delete and reorder navigation
 * entries of sites, each scoped to an application client. Before acting on an entry, every method
 * except the list query loads the entry's site and requires its tenant to match the current user's
 * tenant. A missing record and a record of another tenant both raise DataNotExistsErrorException.
 * Field changes go through NavigationsManager first and are then persisted through the navigation
 * repository, so the manager shapes the entity and the repository only stores it.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Domain.Repositories;
using QuaviNia.XTime.Site.Application.Admin.Dtos;
using QuaviNia.XTime.Site.Exceptions;
using QuaviNia.XTime.Site.Site;
using QuaviNia.XTime.Site.Application.Manager;
using Volo.Abp.Data;
using Volo.Abp.MultiTenancy;
using Volo.Abp.PermissionManagement;

namespace QuaviNia.XTime.Site.Application
{
    /// <summary>
    /// Every action on this service requires an authenticated caller; finer checks are done by hand
    /// inside each method.
    /// </summary>
    [Authorize]
    public class NavigationsAdminAppService : SiteAppService, INavigationsAdminAppService
    {
        private readonly ISitesRepository _sitesRepository;
        private readonly INavigationsRepository _navigationRepository;
        private readonly NavigationsManager _navigationManager;
        private readonly IApplicationClientsRepository _applicationClientsRepository;
        /// <summary>
        /// Used only in InsertSiteAsync, to turn off the multi-tenant query filter while the client
        /// and site are looked up.
        /// </summary>
        private readonly IDataFilter _dataFilter;
        /// <summary>
        /// Read by GetListAsync to find which permission names the current user's roles hold.
        /// </summary>
        private readonly IPermissionGrantRepository _permissionGrant;

        public NavigationsAdminAppService(
            ISitesRepository sitesRepository,
            INavigationsRepository navigationRepository,
            NavigationsManager navigationManager,
            IDataFilter dataFilter,
            IApplicationClientsRepository applicationClientsRepository,
            IPermissionGrantRepository permissionGrant
        )
        {
            _sitesRepository = sitesRepository;
            _navigationRepository = navigationRepository;
            _navigationManager = navigationManager;
            _dataFilter = dataFilter;
            _applicationClientsRepository = applicationClientsRepository;
            _permissionGrant = permissionGrant;
        }

        /// <summary>
        /// Returns one navigation entry. An entry with no SiteId is treated as not found, because
        /// there is then no site whose tenant can be checked.
        /// </summary>
        public virtual async Task<NavigationsDto> GetAsync(Guid id)
        {
            NavigationsDto response = new NavigationsDto();

            var model = await _navigationRepository.FirstOrDefaultAsync(x => x.Id == id);

            if (model == null)
            {
                throw new DataNotExistsErrorException(nameof(id));
            }
            if (!model.SiteId.HasValue) { throw new DataNotExistsErrorException(nameof(model.SiteId)); }
            var site = await _sitesRepository.FirstOrDefaultAsync(x => x.Id == model.SiteId);
            // A site of another tenant throws the same exception as a missing one, so callers
            // cannot tell the two apart.
            if (site == null || site.TenantId != CurrentUser.TenantId)
            {
                throw new DataNotExistsErrorException(nameof(site));

            }

            response = ObjectMapper.Map<Navigations, NavigationsDto>(model);
            return response;
        }

        /// <summary>
        /// Returns one page of a site's entries for one application client. Entries are ordered by
        /// Sort descending, so a larger Sort value appears first.
        /// </summary>
        public virtual async Task<PagedResultDto<NavigationsPageResponseDto>> GetPageAsync(NavigationsPageRequestDto input)
        {
            PagedResultDto<NavigationsPageResponseDto> response = new PagedResultDto<NavigationsPageResponseDto>();

            // Page size and skip are taken from the request; for example, with page size 10 the
            // request's GetSkipCount supplies how many rows come before the requested page.
            PagedAndSortedResultRequestDto requestDto = new PagedAndSortedResultRequestDto()
            {
                MaxResultCount = input.PageSize,
                SkipCount = input.GetSkipCount()
            };

            var site = await _sitesRepository.FirstOrDefaultAsync(x => x.Id == input.SiteId);
            if (site == null || site.TenantId != CurrentUser.TenantId)
            {
                throw new DataNotExistsErrorException(nameof(site));
            }

            var navigationQueryable = await _navigationRepository.GetQueryableAsync();

            var query = navigationQueryable.Where(x => x.SiteId == input.SiteId)
                                           .Where(x => x.ApplicationClientId == input.ApplicationClientId)
                                           .WhereIf(input.ParentId != null && input.ParentId != Guid.Empty,
                                                    x => x.ParentId == input.ParentId)
                                           .WhereIf(!string.IsNullOrEmpty(input.Keyword),
                                              s => s.Title.Contains(input.Keyword))
                                           .OrderByDescending(x => x.Sort);

            // The total is counted before paging, so it reflects every matching entry and not just
            // the rows on this page.
            var count = query.Count();
            var list = query.PageBy(requestDto).ToList();
            var dtos = ObjectMapper.Map<List<Navigations>, List<NavigationsPageResponseDto>>(list);

            response = new PagedResultDto<NavigationsPageResponseDto>(count, dtos);
            return response;
        }

        /// <summary>
        /// Creates an entry under a site and an application client after checking that both belong
        /// to the caller's tenant.
        /// </summary>
        public virtual async Task<NavigationsCreateResponseDto> InsertSiteAsync(NavigationsCreateDto input)
        {
            NavigationsCreateResponseDto response = new NavigationsCreateResponseDto();

            // An empty client id is rejected before any database lookup.
            if (input.ApplicationClientId == Guid.Empty)
            {
                throw new DataNotExistsErrorException(nameof(input.ApplicationClientId));
            }

            // 由于admin是租户级别权限,所以申请获取全部权限,包括实体类中的ITenant
            using (_dataFilter.Disable<IMultiTenant>())
            {
                //接下来就可以用这种方式说获取无关租户的数据
                var applicationClient = await _applicationClientsRepository.FirstOrDefaultAsync(x => x.Id == input.ApplicationClientId);
                if (applicationClient == null) { throw new DataNotExistsErrorException(nameof(applicationClient)); }
                var site = await _sitesRepository.FirstOrDefaultAsync(x => x.Id == input.SiteId);
                if (site == null) { throw new DataNotExistsErrorException(nameof(site)); }

                // A client with no tenant is shared, so only the site must belong to the caller's
                // tenant; a tenant-owned client must also belong to the caller's tenant.
                if (applicationClient.TenantId == null)
                {
                    if (CurrentUser.TenantId != site.TenantId)
                    {
                        throw new DataNotExistsErrorException(nameof(applicationClient));
                    }
                }
                else
                {
                    if (CurrentUser.TenantId != site.TenantId ||
                        applicationClient.TenantId != CurrentUser.TenantId
                       )
                    {
                        throw new DataNotExistsErrorException(nameof(applicationClient));
                    }
                }

                // The parent id is passed through without being checked here. The insert stays
                // inside the using block, so it also runs with the tenant filter off.
                var model = await _navigationManager.CreateAsync(
                               input.Title,
                               input.Code,
                               input.ICO,
                               input.Url,
                               input.Parameter,
                               input.Permission,
                               input.PageFilePath,
                               applicationClient.Id,
                               input.SiteId,
                               input.ParentId,
                               input.TargetType,
                               input.PageType,
                               input.IsShow,
                               input.IsRecommend,
                               input.CacheAble,
                               input.Highlight,
                               input.Redirect,
                               input.Meta,
                               input.MetaUrl,
                               input.Sort
                           );

                model = await _navigationRepository.InsertAsync(model);

                response = ObjectMapper.Map<Navigations, NavigationsCreateResponseDto>(model);
            }

            return response;
        }

        /// <summary>
        /// Edits an entry's fields after the same tenant check as GetAsync. The entry's site and
        /// application client are not changed by this method.
        /// </summary>
        public virtual async Task<NavigationsUpdateResponseDto> UpdateAsync(Guid id, NavigationsUpdateDto input)
        {
            var model = await _navigationRepository.FirstOrDefaultAsync(x => x.Id == id);

            if (model == null)
            {
                throw new DataNotExistsErrorException(nameof(id));
            }

            if (!model.SiteId.HasValue) { throw new DataNotExistsErrorException(nameof(model.SiteId)); }
            var site = await _sitesRepository.FirstOrDefaultAsync(x => x.Id == model.SiteId);
            if (site == null || site.TenantId != CurrentUser.TenantId)
            {
                throw new DataNotExistsErrorException(nameof(site));

            }
            // The manager applies the new values to the loaded entity, and the repository call
            // that follows persists it; skipping the second step would leave the change unsaved in
            // this method.
            model = await _navigationManager.UpdateAsync(
                        model,
                        input.Title,
                        input.Code,
                        input.ICO,
                        input.Url,
                        input.Parameter,
                        input.Permission,
                        input.PageFilePath,
                        input.ParentId,
                        input.TargetType,
                        input.PageType,
                        input.IsShow,
                        input.IsRecommend,
                        input.CacheAble,
                        input.Highlight,
                        input.Redirect,
                        input.Meta,
                        input.MetaUrl,
                        input.Sort
                    );

            model = await _navigationRepository.UpdateAsync(model);

            return ObjectMapper.Map<Navigations, NavigationsUpdateResponseDto>(model);
        }

        /// <summary>
        /// Returns the entries of one client and site that the current user may see, without
        /// paging, ordered by Sort descending.
        /// </summary>
        public virtual async Task<List<NavigationsPageResponseDto>> GetListAsync(NavigationsListRequestDto input)
        {
            List<NavigationsPageResponseDto> response = new List<NavigationsPageResponseDto>();

            // Loads every permission grant and keeps the names of grants whose ProviderKey is one
            // of the current user's role names.
            var permissionsGrantedQueryable = await _permissionGrant.GetListAsync();
            IEnumerable<string> permissions = permissionsGrantedQueryable?.Where(x => CurrentUser.Roles.Contains(x.ProviderKey)).Select(y => y.Name);
            // A user whose roles hold no granted permission gets an exception rather than an empty
            // list.
            if (permissions == null || !permissions.Any())
            {
                throw new DataNotExistsErrorException(nameof(permissions));
            }
            List<NavigationsPageResponseDto> result = new List<NavigationsPageResponseDto>();
            // Guid.Empty is turned into null, so a request without a site matches entries that
            // have no site.
            input.SiteId = input.SiteId == null || input.SiteId == Guid.Empty ? null : input.SiteId;
            var navigationQueryable = await _navigationRepository.GetQueryableAsync();
            var query = navigationQueryable.Where(x => x.ApplicationClientId == input.ApplicationClientId)
                             .Where(x => x.SiteId == input.SiteId)
                             .Where(s => permissions.Contains(s.Permission) ||
                                        string.IsNullOrEmpty(s.Permission))
                             .OrderByDescending(x => x.Sort);

            var list = query.ToList();
            list ??= new List<Navigations>();
            var listCacheItems = ObjectMapper.Map<List<Navigations>, List<NavigationsListCacheItem>>(list);

            result = ObjectMapper.Map<List<Navigations>, List<NavigationsPageResponseDto>>(list);

            response = result;
            return response;
        }

        /// <summary>
        /// Deletes an entry after the tenant check. It refuses with HaveSonCategoryErrorException
        /// while any entry still names it as parent, so children must be deleted first.
        /// </summary>
        public virtual async Task DeleteAsync(Guid id)
        {
            var model = await _navigationRepository.FirstOrDefaultAsync(x => x.Id == id);

            if (model == null)
            {
                throw new DataNotExistsErrorException(nameof(id));
            }
            if (!model.SiteId.HasValue) { throw new DataNotExistsErrorException(nameof(model.SiteId)); }
            var site = await _sitesRepository.FirstOrDefaultAsync(x => x.Id == model.SiteId);
            if (site == null || site.TenantId != CurrentUser.TenantId)
            {
                throw new DataNotExistsErrorException(nameof(site));
            }
            var sonList = await _navigationRepository.FirstOrDefaultAsync(x => x.ParentId == id);

            if (sonList != null)
            {
                throw new HaveSonCategoryErrorException(nameof(id));
            }

            await _navigationRepository.DeleteAsync(id);
        }

        /// <summary>
        /// Moves an entry under input.ParentId and places it at position input.Index among its new
        /// siblings. Position 0 is the top, since lists sort by Sort descending. It returns the
        /// whole reordered list for the entry's application and site.
        /// </summary>
        public virtual async Task<List<NavigationsPageResponseDto>> UpdateParentIdAsync(Guid id, NavigationsUpdateParentIdRequestDto input)
        {

            var model = await _navigationRepository.FirstOrDefaultAsync(x => x.Id == id);

            if (model == null)
            {
                throw new DataNotExistsErrorException(nameof(id));
            }
            if (!model.SiteId.HasValue) { throw new DataNotExistsErrorException(nameof(model.SiteId)); }
            var site = await _sitesRepository.FirstOrDefaultAsync(x => x.Id == model.SiteId);
            if (site == null || site.TenantId != CurrentUser.TenantId)
            {
                throw new DataNotExistsErrorException(nameof(site));
            }

            List<NavigationsPageResponseDto> response = new List<NavigationsPageResponseDto>();

            model = await _navigationManager.UpdateParentIdAsync(model, input.ParentId);

            // Siblings are read from the database and matched on ApplicationId, not
            // ApplicationClientId.
            var sameLayerNavigations = await _navigationRepository.GetListAsync(x => x.ParentId == input.ParentId &&
                                                                               x.SiteId == model.SiteId &&
                                                                              x.ApplicationId == model.ApplicationId);

            // The count is made to include the moved entry. If Remove finds the entry in the list,
            // the count already held it; if not, it is incremented.
            var sameLayerCount = sameLayerNavigations.Count();
            if (sameLayerNavigations.Any())
            {
                sameLayerNavigations.Remove(model);

                if (sameLayerCount == sameLayerNavigations.Count)
                {
                    sameLayerCount++;
                }

                // The remaining siblings keep their current relative order, highest Sort first.
                sameLayerNavigations = sameLayerNavigations.OrderByDescending(x => x.Sort).ToList();

                // Example: siblings A, B, C plus the moved entry give a count of 4. With Index 1
                // the entry gets Sort 3, and the loop skips i == 1, giving slots 4, 2, 1 for A, B,
                // C, so the final order is A, entry, B, C.
                model.SetSort(sameLayerCount - input.Index);
                List<int> indexList = new List<int>();
                for (int i = 0; i < sameLayerCount; i++)
                {
                    if (i == input.Index)
                    {
                        // 插入位置
                        continue;
                    }
                    else
                    {
                        indexList.Add(sameLayerCount - i);
                    }
                }

                // If Index falls outside 0 to count - 1, no slot is skipped and the list has one
                // slot more than there are siblings. The break stops before indexing past the
                // siblings.
                for (int i = 0; i < indexList.Count; i++)
                {
                    if (i >= sameLayerNavigations.Count)
                    {
                        break;
                    }
                    sameLayerNavigations[i].SetSort(indexList[i]);
                }

                // The moved entry is added back so that one batch update saves its new Sort with
                // the siblings'. When no sibling is found, this block is skipped and the entry's
                // Sort stays as it was.
                sameLayerNavigations.Add(model);

                await _navigationRepository.UpdateManyAsync(sameLayerNavigations);
            }

            // The save happens before the query below, so the returned list reflects the new
            // parent and Sort values.
            await CurrentUnitOfWork.SaveChangesAsync();

            var navigationQueryable = await _navigationRepository.GetQueryableAsync();
            var query = navigationQueryable.Where(x => x.ApplicationId == model.ApplicationId)
                                    .Where(x => x.SiteId == model.SiteId)
                                    .OrderByDescending(x => x.Sort);

            var list = query.ToList();
            list ??= new List<Navigations>();
            response = ObjectMapper.Map<List<Navigations>, List<NavigationsPageResponseDto>>(list);

            return response;
        }
    }
}
