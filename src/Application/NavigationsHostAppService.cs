/*
 * Exposes host-level navigation menu operations: lookup, paged and permission-filtered listing,
 * create, update, delete, and drag-and-drop reparenting with re-sorting. Lookups filter on SiteId
 * being null, which confines this service to host-level records. Creation and field updates go
 * through NavigationsManager to build or change the entity, the repository persists it, and
 * ObjectMapper turns entities into response DTOs. The application client is checked against its
 * own repository before navigations are queried or created for it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;
using QuaviNia.XTime.Site.Application.Host.Dtos;
using QuaviNia.XTime.Site.Exceptions;
using QuaviNia.XTime.Site.Application.Manager;
using Volo.Abp.Application.Dtos;
using Microsoft.AspNetCore.Authorization;
using Volo.Abp.PermissionManagement;

namespace QuaviNia.XTime.Site.Application
{
    /// <summary>
    /// 导航主体
    /// </summary>
    [Authorize]
    public class NavigationsHostAppService: SiteAppService, INavigationsHostAppService
    {
        /// <summary>
        /// 导航仓储
        /// </summary>
        private readonly INavigationsRepository _navigationRepository;
        /// <summary>
        /// 导航管理器
        /// </summary>
        private readonly NavigationsManager _navigationManager;
        /// <summary>
        /// 资源端,客户端仓储
        /// </summary>
        private readonly IApplicationClientsRepository _applicationClientsRepository;
        /// <summary>
        /// Read in GetListAsync to find which permission names the current user's roles hold.
        /// </summary>
        private readonly IPermissionGrantRepository _permissionGrant;
        public NavigationsHostAppService(
            INavigationsRepository navigationRepository,
            NavigationsManager navigationManager,
            IApplicationClientsRepository applicationClientsRepository,
            IPermissionGrantRepository permissionGrant)
        {
            _navigationRepository = navigationRepository;
            _navigationManager = navigationManager;
            _applicationClientsRepository = applicationClientsRepository;
            _permissionGrant = permissionGrant;
        }

        /// <summary>
        /// GetAsync 
        /// 获取详细信息
        /// </summary>
        /// <param name="id">id</param>
        /// <returns></returns>
        public virtual async Task<NavigationsDto> GetAsync(Guid id)
        {
            // The SiteId check makes a site-owned record with this id look absent, so it raises
            // the same not-found error as an unknown id.
            var model = await _navigationRepository.FirstOrDefaultAsync(x => x.Id == id && x.SiteId == null).ConfigureAwait(false);

            if (model == null)
            {
                throw new DataNotExistsErrorException(nameof(id));
            }

            var response = this.ObjectMapper.Map<Navigations, NavigationsDto>(model);
            return response;
        }

        /// <summary>
        /// GetPageAsync 
        /// 获取详细信息
        /// </summary>
        /// <param name="input">参数</param>
        /// <returns></returns>
        public virtual async Task<PagedResultDto<NavigationsPageResponseDto>> GetPageAsync(NavigationsPageRequestDto input)
        {
            var response = new PagedResultDto<QuaviNia.XTime.Site.Application.Host.Dtos.NavigationsPageResponseDto>();

            var requestDto = new PagedAndSortedResultRequestDto();

            // The client is loaded only to confirm it exists, so an unknown ApplicationClientId
            // fails here before any navigation query runs.
            var applicationClient= await _applicationClientsRepository.FirstOrDefaultAsync(x => x.Id == input.ApplicationClientId).ConfigureAwait(false);

            if (applicationClient == null)
            {
                throw new DataNotExistsErrorException(nameof(applicationClient));
            };

            // Page size and skip count are copied into ABP's request DTO so that PageBy can apply
            // them to the query below.
            requestDto.MaxResultCount = input.PageSize;
            requestDto.SkipCount = input.GetSkipCount();

            var navigationQueryable= await _navigationRepository.GetQueryableAsync().ConfigureAwait(false);

            // The ParentId filter applies only to a non-null, non-empty id, so leaving it out
            // pages across every level of the client's tree. Keyword is a substring match on
            // Title, and results come highest Sort first.
            var query = navigationQueryable.Where(x => x.SiteId == null)
                .Where(x => x.ApplicationClientId == applicationClient.Id)
                .WhereIf(input.ParentId != null && input.ParentId != Guid.Empty, x => x.ParentId == input.ParentId)
                .WhereIf(!string.IsNullOrEmpty(input.Keyword), x => x.Title.Contains(input.Keyword))
                .OrderByDescending(x => x.Sort)
                .Where(x => x.IsDeleted == false);

            // Counted before paging, so TotalCount reflects every match and not just the current
            // page.
            response.TotalCount = query.Count();

            var list = query.PageBy(requestDto).ToList();

            response.Items = this.ObjectMapper.Map<List<Navigations>, List<NavigationsPageResponseDto>>(list);

            return response;
        }

        /// <summary>
        /// InsertAsync 
        /// 插入
        /// </summary>
        /// <param name="input">参数</param>
        /// <returns></returns>
        public virtual async Task<NavigationsCreateResponseDto> InsertAsync(NavigationsCreateDto input)
        {
            var response = new NavigationsCreateResponseDto();

            // An empty client id is rejected up front, without a repository call.
            if (input.ApplicationClientId == Guid.Empty)
            {
                throw new DataNotExistsErrorException(nameof(input.ApplicationClientId));
            }

            //客户端机构
            var applicationClient = await _applicationClientsRepository.FirstOrDefaultAsync(x => x.Id==input.ApplicationClientId).ConfigureAwait(false);

            if (applicationClient == null)
            {
                throw new DataNotExistsErrorException(nameof(applicationClient));
            }

            // The manager builds the entity from the input. The entity is persisted by the
            // repository insert that follows, and the instance that insert returns is the one that
            // gets mapped.
            var model = await _navigationManager.CreateAsync(
                input.Title,
                input.Code,
                input.ICO,
                input.Url,
                input.Parameter,
                input.Permission,
                input.PageFilePath,
                applicationClient.Id,
                null,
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

                input.Sort).ConfigureAwait(false);

            model= await _navigationRepository.InsertAsync(model).ConfigureAwait(false);

            response = this.ObjectMapper.Map<Navigations, NavigationsCreateResponseDto>(model);

            return response;
        }

        /// <summary>
        /// UpdateAsync 
        /// 修改
        /// </summary>
        /// <param name="id">ID</param>
        /// <param name="input">参数</param>
        /// <returns></returns>
        public virtual async Task<NavigationsUpdateResponseDto> UpdateAsync(Guid id, NavigationsUpdateDto input)
        {
          
            var model = await _navigationRepository.FirstOrDefaultAsync(x => x.Id == id&&x.SiteId==null).ConfigureAwait(false);

            if (model == null)
            {
                throw new DataNotExistsErrorException(nameof(id));
            }

            // The manager applies the new field values to the loaded entity. No client id is
            // passed, so a navigation stays under the client it was created with.
            model= await _navigationManager.UpdateAsync(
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

                input.Sort).ConfigureAwait(false);

            model = await _navigationRepository.UpdateAsync(model).ConfigureAwait(false);

            var response = this.ObjectMapper.Map<Navigations, NavigationsUpdateResponseDto>(model);
          
            return response;
        }

        /// <summary>
        /// 获取列表
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public virtual async Task<List<NavigationsPageResponseDto>> GetListAsync(NavigationsListRequestDto input)
        {
            //获取当前角色授权的信息
            var permissionGrantList = await _permissionGrant.GetListAsync().ConfigureAwait(false);
            // Grants are matched by ProviderKey against the current user's role names and reduced
            // to permission names. A user whose roles hold no grants gets a not-found error rather
            // than an empty list.
            var permissions = permissionGrantList?.Where(x => CurrentUser.Roles.Contains(x.ProviderKey)).Select(y => y.Name);

            if (permissions == null || !permissions.Any())
            {
                throw new DataNotExistsErrorException(nameof(permissions));
            }

            var applicationClient = await _applicationClientsRepository.GetAsync(input.ApplicationClientId).ConfigureAwait(false);

            if (applicationClient == null)
            {
                throw new DataNotExistsErrorException(nameof(applicationClient));
            };

            var navigationQueryable = await _navigationRepository.GetQueryableAsync().ConfigureAwait(false);

            // A navigation with no Permission is visible to everyone. Any other navigation is
            // shown only when its Permission equals one of the user's permission names.
            // Soft-deleted rows are excluded explicitly.
            var query = navigationQueryable.Where(x => x.SiteId == null)
                .Where(x => x.ApplicationClientId == applicationClient.Id)
                .Where(s => permissions.Contains(s.Permission) || string.IsNullOrEmpty(s.Permission))
                .Where(x => x.IsDeleted == false)
                .OrderByDescending(x => x.Sort);

            var list = query.ToList();

            list ??= new List<Navigations>();

            var listCacheItems = this.ObjectMapper.Map<List<Navigations>, List<NavigationsListCacheItem>>(list);
        
            return this.ObjectMapper.Map<List<Navigations>, List<NavigationsPageResponseDto>>(list);
        }

        /// <summary>
        /// DeleteAsync 
        /// 删除
        /// </summary>
        /// <param name="id">ID</param>
        /// <returns></returns>
        public virtual async Task DeleteAsync(Guid id)
        {
            var model = await _navigationRepository.FirstOrDefaultAsync(x => x.Id == id && x.SiteId == null).ConfigureAwait(false);

            if (model == null)
            {
                throw new DataNotExistsErrorException(nameof(id));
            }

            // Only the existence of a single host-level child matters here. Any such child blocks
            // the delete, so a subtree has to be removed starting from its leaves.
            var sonList = await _navigationRepository.FirstOrDefaultAsync(x => x.ParentId == id&&x.SiteId==null).ConfigureAwait(false);

            if (sonList != null)
            {
                throw new HaveSonCategoryErrorException(nameof(id));
            }

            await _navigationRepository.DeleteAsync(id).ConfigureAwait(false);
        }

        /// <summary>
        /// 修改父类
        /// 拖拽修改上级层级关系，修改菜单排序
        /// </summary>
        /// <param name="input"></param>
        /// <param name="id">菜单实体id</param>
        /// <returns></returns>
        public virtual async Task<List<NavigationsPageResponseDto>> UpdateParentIdAsync(Guid id, NavigationsUpdateParentIdRequestDto input)
        {

            var model = await _navigationRepository.FirstOrDefaultAsync(x => x.Id == id && x.SiteId == null).ConfigureAwait(false);

            if (model == null)
            {
                throw new DataNotExistsErrorException(nameof(id));
            }

            // Reparenting is delegated to the manager before siblings are loaded, and the sibling
            // list below is read under the new parent.
            model = await _navigationManager.UpdateParentIdAsync(model, input.ParentId).ConfigureAwait(false);

            var sameLayerNavigations =
                await _navigationRepository.GetListAsync(x => x.ParentId == input.ParentId && x.SiteId == model.SiteId
                && x.ApplicationId == model.ApplicationId , false).ConfigureAwait(false);

            // Sibling count is captured before the moved item is removed from the list, and it
            // becomes the number of sort slots.
            int sameLayerCount = sameLayerNavigations.Count();

            // With no siblings under the new parent, no Sort values are changed and only the
            // reparent is saved.
            if (sameLayerNavigations.Any())
            {
                sameLayerNavigations.Remove(model);

                // If Remove did not find the moved item in the list, the count is raised by one so
                // the item still gets a slot of its own.
                if (sameLayerCount == sameLayerNavigations.Count)
                {
                    sameLayerCount++;
                }

                sameLayerNavigations = sameLayerNavigations.OrderByDescending(x => x.Sort).ToList();

                // 将当前修改的位置现在出来
                model.SetSort(sameLayerCount - input.Index);

                // Example: three siblings including the moved item, with Index 1, give
                // sameLayerCount 3, a Sort of 3-1=2 for the moved item, and indexList [3,1]. The
                // other two siblings, taken highest Sort first, get 3 and 1, so the moved item
                // sits second in descending order.
                var indexList = new List<int>();

                for (int i = 0; i < sameLayerCount; i++)
                {
                    if (i == input.Index)
                    {
                        continue;
                    }

                    indexList.Add(sameLayerCount - i);
                }

                for (int i = 0; i < indexList.Count; i++)
                {
                    // Guards against having fewer remaining siblings than slots, in which case the
                    // extra slot values go unused.
                    if (i >= sameLayerNavigations.Count) break;

                    sameLayerNavigations[i].SetSort(indexList[i]);
                }

                // The moved item is added back so that one UpdateManyAsync writes it together with
                // all its renumbered siblings.
                sameLayerNavigations.Add(model);

                await _navigationRepository.UpdateManyAsync(sameLayerNavigations).ConfigureAwait(false);
            }

            // Changes are saved before the list is queried again, so the returned list shows the
            // new parent and Sort values.
            await CurrentUnitOfWork.SaveChangesAsync().ConfigureAwait(false);

            var navigationQueryable= await _navigationRepository.GetQueryableAsync().ConfigureAwait(false);

            // The returned list covers the whole application at the moved item's SiteId, not just
            // the new sibling layer, and is ordered by Sort descending.
            var query = navigationQueryable.Where(x => x.ApplicationId == model.ApplicationId).Where(x => x.SiteId == model.SiteId)
                .OrderByDescending(x => x.Sort);

            var list = query.ToList();

            list ??= new List<Navigations>();

            return this.ObjectMapper.Map<List<Navigations>, List<NavigationsPageResponseDto>>(list);
        }
    }
}
