/*
 * Admin create, read, update, delete and paging for the version records of an application client.
 * Each id-based method first loads the record and throws DataNotExistsErrorException naming id
 * when it is absent. Creation and field changes go through ApplicationClientVersionsManager, while
 * the repository persists the result. Writes pass autoSave false, so saving is left to the
 * surrounding unit of work. Results are mapped to response DTOs through ObjectMapper, and paging
 * filters by client and optional status before counting and ordering.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using AutoMapper;
using Volo.Abp;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Domain.Repositories;
using QuaviNia.XTime.Site.Application.Admin.Dtos;
using QuaviNia.XTime.Site.Application.Manager;
using QuaviNia.XTime.Site.Exceptions;
using QuaviNia.XTime.Helper;

namespace QuaviNia.XTime.Site.Application
{
    public class ApplicationClientVersionsAdminAppService : SiteAppService, IApplicationClientVersionsAdminAppService
    {
        /// <summary>
        /// Loads, writes and queries version records; the manager below builds and changes the
        /// entities this repository stores.
        /// </summary>
        private readonly IApplicationClientVersionsRepository _applicationClientVersionsRepository;
        private readonly ApplicationClientVersionsManager _applicationClientVersionsManager;

        public ApplicationClientVersionsAdminAppService(IApplicationClientVersionsRepository applicationClientVersionsRepository,
            ApplicationClientVersionsManager applicationClientVersionsManager)
        {
            _applicationClientVersionsRepository = applicationClientVersionsRepository;
            _applicationClientVersionsManager = applicationClientVersionsManager;
        }

        /// <summary>
        /// 查看详情
        /// </summary>
        /// <param name="id">参数</param>
        /// <returns></returns>
        public async Task<ApplicationClientVersionsDto> SelectAsync(Guid id)
        {
            // FirstOrDefaultAsync yields null for an unknown id, which the next check turns into
            // an exception instead of mapping a null.
            var model = await _applicationClientVersionsRepository.FirstOrDefaultAsync(x => x.Id == id).ConfigureAwait(false);

            if (model is null)
            {
                throw new DataNotExistsErrorException(nameof(id));
            }

            var dto = base.ObjectMapper.Map<ApplicationClientVersions, ApplicationClientVersionsDto>(model);

            return dto;
        }

        /// <summary>
        /// 新建
        /// </summary>
        /// <param name="input">参数</param>
        /// <returns></returns>
        public async Task<ApplicationClientVersionsCreateResponseDto> InsertAsync(ApplicationClientVersionsCreateDto input)
        {
            // The manager builds the entity, and Config is serialized to a JSON string first, so
            // the entity holds text rather than the object.
            var model = await _applicationClientVersionsManager.CreateAsync(input.ApplicationClientId,
                input.Version, input.Synopsis, input.Status, JsonHelper.SerializeObject(input.Config), input.Sort)
                .ConfigureAwait(false);
            // With autoSave false the insert is only tracked here and is written when the unit of
            // work commits, so the response is mapped from the tracked entity.
            model = await _applicationClientVersionsRepository.InsertAsync(model, autoSave: false).ConfigureAwait(false);

            return base.ObjectMapper.Map<ApplicationClientVersions, ApplicationClientVersionsCreateResponseDto>(model);
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="id">参数</param>
        /// <param name="input">参数</param>
        /// <returns></returns>
        public async Task<ApplicationClientVersionsUpdateResponseDto> UpdateAsync(Guid id, ApplicationClientVersionsUpdateDto input)
        {
            var model = await _applicationClientVersionsRepository.FirstOrDefaultAsync(x => x.Id == id).ConfigureAwait(false);

            if (model is null)
            {
                throw new DataNotExistsErrorException(nameof(id));
            }

            // Sort is not handed to the manager here, so an update carries only version, synopsis,
            // status and the serialized Config.
            model = await _applicationClientVersionsManager.UpdateAsync(model,
                input.Version, input.Synopsis, input.Status, JsonHelper.SerializeObject(input.Config))
                .ConfigureAwait(false);
            model = await _applicationClientVersionsRepository.UpdateAsync(model, autoSave: false).ConfigureAwait(false);

            return base.ObjectMapper.Map<ApplicationClientVersions, ApplicationClientVersionsUpdateResponseDto>(model);
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="id">参数</param>
        /// <returns></returns>
        public async Task DeleteAsync(Guid id)
        {
            var model = await _applicationClientVersionsRepository.FirstOrDefaultAsync(x => x.Id == id).ConfigureAwait(false);

            if (model is null)
            {
                throw new DataNotExistsErrorException(nameof(id));
            }
            // Deletes by a predicate on the loaded record's id, so the lookup above makes an
            // unknown id throw instead of reaching the delete.
            await _applicationClientVersionsRepository.DeleteAsync(x => x.Id == model.Id, autoSave: false).ConfigureAwait(false);
        }

        /// <summary>
        /// 分页请求列表
        /// </summary>
        /// <param name="input">参数</param>
        public virtual async Task<PagedResultDto<ApplicationClientVersionsPageResponseDto>> GetPageAsync(ApplicationClientVersionsPageRequestDto input)
        {
            var output = new PagedResultDto<ApplicationClientVersionsPageResponseDto>();
            var pagedAndSortedResultRequestDto = new PagedAndSortedResultRequestDto();

            // PageSize becomes the maximum row count and GetSkipCount supplies the offset, and
            // PageBy applies both after ordering.
            pagedAndSortedResultRequestDto.MaxResultCount = input.PageSize;
            pagedAndSortedResultRequestDto.SkipCount = input.GetSkipCount();

            var queryable = await _applicationClientVersionsRepository.GetQueryableAsync().ConfigureAwait(false);

            //筛选项
            queryable = queryable.Where(applicationClientVersions => applicationClientVersions.ApplicationClientId == input.ApplicationClientId);
            // WhereIf adds the status filter only when Status has a value, so a null Status lists
            // every status for the client.
            queryable = queryable.WhereIf(input.Status.HasValue, x => x.Status == input.Status);

            // The count is taken after filtering but before paging, so it covers all matching
            // rows: 35 matches with PageSize 10 give a count of 35 and at most 10 rows.
            var count = queryable.Count();
            // Ordered by sort, then by id, so every page sees the same row order.
            var models = queryable.OrderByDescending(x => x.Sort).ThenBy(x => x.Id).PageBy(pagedAndSortedResultRequestDto).ToList();

            var dtos = ObjectMapper.Map<List<ApplicationClientVersions>, List<ApplicationClientVersionsPageResponseDto>>(models);

            // The result pairs the full filtered count with only the current page's DTOs.
            output = new PagedResultDto<ApplicationClientVersionsPageResponseDto>(count, dtos);

            return output;
        }
    }
}
