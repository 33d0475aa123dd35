/*
 * Provides the admin operations on channels: fetch one, list a site's channels by page, create,
 * update and delete. Creating a channel first checks the requested module against the modules the
 * caller may use. It then stores the channel with its config serialized to JSON and builds the
 * module's navigation menus through CreateChannelNavigations. Updates change only the channel's
 * own fields, so the module and navigations set at creation stay as they were.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Application.Dtos;
using Microsoft.AspNetCore.Authorization;
using QuaviNia.XTime.Site.Site.Admin.Dtos;
using QuaviNia.XTime.Helper;
using QuaviNia.XTime.Enum;
using QuaviNia.XTime.Site.Exceptions;
using QuaviNia.XTime.Module.Module.Admin.Dtos;
using QuaviNia.XTime.Module.Module;
using QuaviNia.XTime.Module.Dtos;
using QuaviNia.XTime.Site.Site.Manager;
using QuaviNia.XTime.Site.Application;
using QuaviNia.XTime.Site.Application.Manager;

namespace QuaviNia.XTime.Site.Site
{
    /// <summary>
    /// 栏目管理
    /// </summary>
    public partial class ChannelsAdminAppService : SiteAppService, IChannelsAdminAppService
    {
        private readonly IChannelsRepository _channelsRepository;
        private readonly ChannelsManager _channelsManager;
        private readonly IApplicationClientsRepository _applicationClientsRepository;
        private readonly NavigationsManager _navigationsManager;
        /// <summary>
        /// Supplies the feature modules a caller may attach to a channel, which InsertAsync checks
        /// before creating anything.
        /// </summary>
        private readonly IModulesAdminAppService _modulesAdminAppService;
        private readonly INavigationsRepository _navigationRepository;
        public ChannelsAdminAppService(IChannelsRepository channelsRepository,
            ChannelsManager channelsManager,
            IApplicationClientsRepository applicationClientsRepository,
            NavigationsManager navigationsManager,
            IModulesAdminAppService modulesAdminAppService,
            INavigationsRepository navigationRepository)
        {
            _channelsRepository = channelsRepository;
            _channelsManager = channelsManager;
            _applicationClientsRepository = applicationClientsRepository;
            _navigationsManager = navigationsManager;
            _modulesAdminAppService = modulesAdminAppService;
            _navigationRepository = navigationRepository;
        }

        /// <summary>
        /// 获取指定栏目信息
        /// </summary>
        /// <param name="id">栏目Id</param>
        public virtual async Task<ChannelsDto> GetAsync(Guid id)
        {
            var response = new ChannelsDto();

            var model = await _channelsRepository.GetAsync(id);

            response = ObjectMapper.Map<Channels, ChannelsDto>(model);

            return response;
        }

        /// <summary>
        /// 栏目分页列表
        /// </summary>
        public virtual async Task<PagedResultDto<ChannelsPageDto>> GetPageAsync(ChannelsPageRequestDto input)
        {
            var response = new PagedResultDto<ChannelsPageDto>();

            var requestDto = new PagedAndSortedResultRequestDto
            {
                MaxResultCount = input.PageSize,
                SkipCount = input.GetSkipCount()
            };

            // Results are always limited to input.SiteId. A non-empty Keyword adds a substring
            // match on Title, while a null or empty one adds no title filter.
            var query = (await _channelsRepository.GetQueryableAsync())
                .Where(x => x.SiteId == input.SiteId)
                .WhereIf(!string.IsNullOrEmpty(input.Keyword), x => x.Title.Contains(input.Keyword))
                ;

            // The total is counted on the filtered query before paging, so it reports every match
            // and not only the current page.
            var count = query.Count();

            // PageBy skips SkipCount rows and takes MaxResultCount. With PageSize 10 and a skip
            // count of 20, it returns matches 21 to 30.
            var list = query.PageBy(requestDto).ToList();

            var dtos = ObjectMapper.Map<List<Channels>, List<ChannelsPageDto>>(list);

            response = new PagedResultDto<ChannelsPageDto>(count, dtos);

            return response;
        }

        /// <summary>
        /// 创建栏目
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public virtual async Task<ChannelsCreateResponseDto> InsertAsync(ChannelsCreateDto input)
        {
            var response = new ChannelsCreateResponseDto();

            #region 验证可使用的功能模块

            var canUserModuleList = await _modulesAdminAppService.GetFeatureModulesListAsync();

            // A null or empty module list means the caller may use no module at all. That case is
            // reported with the same exception as an unknown code.
            if (canUserModuleList == null || !canUserModuleList.Any())
            {
                throw new NoPermissionUseThisFeatureModuleErrorException(input.ModuleCode);
            }

            // Unlike the client codes in CreateChannelNavigations, the module code is matched
            // exactly, including case.
            var canUseModule = canUserModuleList.FirstOrDefault(x => x.Code == input.ModuleCode);

            if (canUseModule == null)
            {
                throw new NoPermissionUseThisFeatureModuleErrorException(input.ModuleCode);
            }

            #endregion

            #region 新增栏目

            // The module code stored comes from the validated module record. Config becomes a JSON
            // string, or null when none is supplied.
            var model = await _channelsManager.CreateAsync(input.SiteId, input.Code, input.Title,
                input.SubTitle, input.Synopsis, input.ICO, input.Thumb,
                canUseModule.Code, input.Config == null ? null : JsonHelper.SerializeObject(input.Config),
                input.Sort);

            model = await _channelsRepository.InsertAsync(model);

            // Runs after the insert and uses the stored channel's SiteId to place the module's
            // navigations on the same site.
            await CreateChannelNavigations(canUseModule, model);

            response = ObjectMapper.Map<Channels, ChannelsCreateResponseDto>(model);

            #endregion

            return response;
        }

        /// <summary>
        /// 修改栏目
        /// </summary>
        /// <param name="id">栏目Id</param>
        /// <param name="input"></param>
        public virtual async Task<ChannelsUpdateResponseDto> UpdateAsync(Guid id, ChannelsUpdateDto input)
        {
            var response = new ChannelsUpdateResponseDto();

            // An unknown id yields null here, which becomes DataNotExistsErrorException carrying
            // the text "id".
            var model = await _channelsRepository.FirstOrDefaultAsync(x => x.Id == id);

            if (model == null)
            {
                throw new DataNotExistsErrorException(nameof(id));
            }

            // The module code is not among the values passed, and no navigations are added or
            // removed on update.
            model = await _channelsManager.UpdateAsync(model, input.Code, input.Title,
                input.SubTitle, input.Synopsis, input.ICO, input.Thumb,
                input.Config == null ? null : JsonHelper.SerializeObject(input.Config), input.Sort);

            model = await _channelsRepository.UpdateAsync(model);

            response = ObjectMapper.Map<Channels, ChannelsUpdateResponseDto>(model);

            return response;
        }

        /// <summary>
        /// 删除栏目
        /// </summary>
        /// <param name="id">栏目Id</param>
        /// <returns></returns>
        public virtual async Task<ChannelsDeleteResponseDto> DeleteAsync(Guid id)
        {
            var response = new ChannelsDeleteResponseDto();

            // Result is set to true once the repository delete returns. An exception from the
            // repository propagates instead of producing a false result.
            await _channelsRepository.DeleteAsync(id);

            response = new ChannelsDeleteResponseDto() { Result = true };

            return response;
        }
    }
}
