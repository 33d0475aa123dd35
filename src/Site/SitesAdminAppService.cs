/*
 * Admin-side site management: it reads one site by id, pages sites filtered by status and name
 * keyword, and creates or updates sites through the domain manager before saving them through the
 * repository. Creating a site also loads the module with code "XTime.Site" and deserializes its
 * JSON config. For each configured client whose application client is found, it then inserts that
 * client's navigation tree for the new site, looking up host clients outside the current tenant.
 * The site is saved before its navigations, which carry its Id.
 */
using Microsoft.AspNetCore.Authorization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Domain.Repositories;
using QuaviNia.XTime.Enum;
using QuaviNia.XTime.Site.Exceptions;
using QuaviNia.XTime.Helper;
using QuaviNia.XTime.Module.Dtos;
using QuaviNia.XTime.Module.Module;
using QuaviNia.XTime.Module.Module.Admin.Dtos;
using QuaviNia.XTime.Site.Application;
using QuaviNia.XTime.Site.Application.Manager;
using QuaviNia.XTime.Site.Site.Admin.Dtos;
using QuaviNia.XTime.Site.Site.Manager;

namespace QuaviNia.XTime.Site.Site
{
    /// <summary>
    /// 后管理-站点管理
    /// </summary>
    [Authorize]
    public class SitesAdminAppService : SiteAppService, ISitesAdminAppService
    {
        private readonly ISitesRepository _sitesRepository;
        private readonly SitesManager _sitesManager;
        private readonly NavigationsManager _navigationsManager;
        private readonly IApplicationClientsRepository _applicationClientsRepository;
        private readonly IModulesAdminAppService _modulesAdminAppService;
        private readonly INavigationsRepository _navigationRepository;

        public  SitesAdminAppService(
            ISitesRepository sitesRepository, SitesManager sitesManager,
            NavigationsManager navigationsManager ,     
            IApplicationClientsRepository applicationClientsRepository,
IModulesAdminAppService modulesAdminAppService , INavigationsRepository navigationRepository)
        {
            _sitesRepository = sitesRepository;
            _sitesManager = sitesManager;
            _navigationsManager = navigationsManager;
            _applicationClientsRepository = applicationClientsRepository;
            _modulesAdminAppService = modulesAdminAppService;
            _navigationRepository = navigationRepository;

        }

        /// <summary>
        /// 根据id返回实体
        /// <param name="id">唯一id</param>
        /// <returns></returns>
        /// </summary>
        public virtual async Task<SitesDto> GetAsync(Guid id)
        {
            // This placeholder is replaced by the mapping below; ABP's repository GetAsync throws
            // when no site has this id instead of returning null.
            var response = new SitesDto();

            var sites = await _sitesRepository.GetAsync(id);

            response = ObjectMapper.Map<Sites, SitesDto>(sites);

            return response;
        }


        /// <summary>
        /// 分页和筛选查询
        /// <param name="input">查询</param>
        /// <returns></returns>
        /// </summary>
        public virtual async Task<PagedResultDto<SitesPageDto>> GetPageAsync(SitesPageRequestDto input)
        {
            var response = new PagedResultDto<SitesPageDto>();

            var requestDto = new PagedAndSortedResultRequestDto();
            // PageSize becomes the take count for PageBy below.
            requestDto.MaxResultCount = input.PageSize;   // 每页显示多少条
            requestDto.SkipCount = input.GetSkipCount();   // 从第几条开始查询
                                                       //这样的写法设计的目的是为了延迟执行
            var query = await _sitesRepository.GetQueryableAsync();
            // WhereIf adds each filter only when its condition holds: a null Status matches every
            // status, and an empty or null Keyword skips the name filter, which is a substring
            // match.
            query = query.WhereIf(input.Status != null, s => s.Status == input.Status)
                        .WhereIf(!string.IsNullOrEmpty(input.Keyword), s => s.Name.Contains(input.Keyword));

            // Counted on the filtered query before paging, so the total is every match: with 45
            // matches and PageSize 10, totalCount is 45 while at most 10 rows come back.
            var totalCount = query.Count();

            // PageBy applies the skip and take from requestDto; the query runs only here and at Count,
            // each as its own database round trip.
            var sites = query.PageBy(requestDto).ToList();

            var dtos = ObjectMapper.Map<List<Sites>, List<SitesPageDto>>(sites);

            response = new PagedResultDto<SitesPageDto>(totalCount, dtos);

            return response;
        }

        /// <summary>
        /// 添加
        /// <param name="input">实体内容</param>
        /// <returns></returns>
        /// </summary>
        public virtual async Task<SitesCreateResponseDto> InsertAsync(SitesCreateDto input)
        {
            // This placeholder is replaced by the mapping at the end.
            var response = new SitesCreateResponseDto();

            var model = await _sitesManager.CreateAsync(input.Name, input.Code,input.Title,input.Domain, input.Synopsis,
                input.Logo, input.CompanyName, input.CompanyAddress, input.CompanyTel, input.CompanyEmail, input.QQ, input.WeChat, input.Copyright,
                input.SEOTitle, input.SEOKeyword, input.SEODescription, input.Status, input.Sort);

            // autoSave true writes the site at once, before any navigation that references
            // model.Id is inserted.
            model = await _sitesRepository.InsertAsync(model, true);
            //创建站点时需要连带创建对应的页面
            //1.获取渠道模块
            var canUseModule = await _modulesAdminAppService.GetModulesByCode("XTime.Site");
            // A null module or one with an empty Id is treated as lacking the permission; this
            // throw happens after the site insert above.
            if (canUseModule == null || canUseModule.Id == Guid.Empty)
            {
                throw new PermissionExceededErrorException("XTime.Site");
            }

            //2.渠道模块配置生成页面
            await CreateChannelNavigations( canUseModule,model);

            response = ObjectMapper.Map<Sites, SitesCreateResponseDto>(model);

            return response;
        }

        /// <summary>
        /// 编辑
        /// <param name="id">id键值</param>
        /// <param name="input">实体内容</param>
        /// <returns></returns>
        /// </summary>
        public virtual async Task<SitesUpdateResponseDto> UpdateAsync(Guid id, SitesUpdateDto input)
        {
            var response = new SitesUpdateResponseDto();

            // The manager applies the new values to the site with this id, and the repository then
            // persists the changed entity.
            var model = await _sitesManager.UpdateAsync(id, input.Name, input.Code, input.Title, input.Domain, input.Synopsis,
                input.Logo, input.CompanyName, input.CompanyAddress, input.CompanyTel, input.CompanyEmail, input.QQ, input.WeChat, input.Copyright,
                input.SEOTitle, input.SEOKeyword, input.SEODescription, input.Status, input.Sort);

            model = await _sitesRepository.UpdateAsync(model);

            response = ObjectMapper.Map<Sites, SitesUpdateResponseDto>(model);

            return response;
        }

        /// <summary>
        /// 通过渠道模块配置渠道页面导航数据
        /// </summary>
        private async Task CreateChannelNavigations( ModulesCanUseDto module,Sites model)
        {
            // The module's Config is JSON text; its ClientNavigations list groups navigation trees
            // by application client code.
            var moduleConfig = JsonHelper.Deserialize<ModuleConfig>(module.Config);
            var moduleNavs = moduleConfig.ClientNavigations;
            foreach (var client in moduleNavs)
            {
                // Host clients are looked up and their navigations inserted with the tenant
                // switched to null, the host context; disposing the using scope restores the
                // previous tenant.
                if (client.IsHost)
                {
                    using (CurrentTenant.Change(null))
                    {
                        // Codes are compared after ToLower on both sides, so matching ignores
                        // case; if several clients share a code, the first one found is used.
                        var applicationClient = await _applicationClientsRepository.FirstOrDefaultAsync(x => x.Code.ToLower() == client.ApplicationClientCode.ToLower());
                        if (applicationClient == null)
                        {
                            // A client code with no matching application client is skipped
                            // silently, and the remaining clients are still processed.
                            continue;
                        }
                        foreach(var navigation in client.Navigations)
                        {
                            //创建页面   
                            await CreateNavs(applicationClient, navigation, model);
                        }
                    }
                }
                else
                {
                    // Same lookup as the host branch, but run in the current tenant.
                    var applicationClient = await _applicationClientsRepository.FirstOrDefaultAsync(x => x.Code.ToLower() == client.ApplicationClientCode.ToLower());
                    if (applicationClient == null)
                    {
                        continue;
                    }
                    foreach (var navigation in client.Navigations)
                    {
                        //创建页面   
                        await CreateNavs(applicationClient, navigation, model);
                    }
                }
            }
        }

        /// <summary>
        /// Inserts one navigation and then its children depth-first; parentId is null for top-level
        /// entries. With A having children B and C, and B having D, the insert order is A, B
        /// (parent A), D (parent B), C (parent A).
        /// </summary>
        private async Task CreateNavs(ApplicationClients applicationClient, ModuleConfigNavigationsDto navigation, Sites model, Guid? parentId = null)
        {
            // Each navigation gets a fresh GUID string as its second argument, and TargetType.Site
            // with model.Id ties it to the new site.
            var newNav = await _navigationsManager.CreateAsync(navigation.Title, Guid.NewGuid().ToString(), navigation.ICO, navigation.Url, navigation.Parameter, navigation.Permission,
                                                        navigation.PageFilePath, applicationClient.Id, model.Id, parentId, TargetType.Site, navigation.PageType,
                                                        navigation.IsShow, navigation.IsRecommend, navigation.CacheAble, navigation.Highlight, navigation.Redirect, navigation.Meta, navigation.MetaUrl, navigation.Sort);
            // Saved immediately so that newNav.Id can serve as the parent id of the children
            // inserted below.
            newNav = await _navigationRepository.InsertAsync(newNav, true);
            // A null or empty child list ends the recursion for this branch.
            if (navigation.ChildNavigations != null && navigation.ChildNavigations.Any())
            {
                foreach (var child in navigation.ChildNavigations)
                {
                    await CreateNavs(applicationClient, child,model, newNav.Id);
                }
            }
        }
    }
}
