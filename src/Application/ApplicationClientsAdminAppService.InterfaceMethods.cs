/*
 * Admin operations on application clients: fetch one by id, create, update, and list one filtered
 * page. Create and update pass the input fields to the domain manager, which builds or changes the
 * entity, with Config serialized to a JSON string on the way. The repository then persists the
 * entity, and ObjectMapper turns the stored entity into the response DTO.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Application.Dtos;
using QuaviNia.XTime.Helper;
using QuaviNia.XTime.Site.Application.Admin.Dtos;
using QuaviNia.XTime.Site.Exceptions;

namespace QuaviNia.XTime.Site.Application;

public partial class ApplicationClientsAdminAppService
{
    public virtual async Task<ApplicationClientsDto> GetAsync(Guid id)
    {
        var response = new ApplicationClientsDto();

        var model = await _applicationClientsRepository.GetAsync(id);

        // A null lookup result becomes DataNotExistsErrorException carrying the parameter name
        // "id" instead of an empty DTO.
        if (model == null)
        {
            throw new DataNotExistsErrorException(nameof(id));
        }

        response = ObjectMapper.Map<ApplicationClients, ApplicationClientsDto>(model);
        return response;
    }

    public virtual async Task<ApplicationClientsCreateResponseDto> InsertAsync(ApplicationClientsCreateDto input)
    {
        var response = new ApplicationClientsCreateResponseDto();

        // The manager receives every create field, including ApplicationId and Code.
        var model = await _applicationClientsManager.CreateAsync(
            input.ApplicationId,
            input.Name,
            input.Code,
            input.Synopsis,
            input.Logo,
            JsonHelper.SerializeObject(input.Config),
            input.Status,
            input.SEOTitle,
            input.SEOKeyword,
            input.SEODescription,
            input.Sort
        );

        model = await _applicationClientsRepository.InsertAsync(model);

        response = ObjectMapper.Map<ApplicationClients, ApplicationClientsCreateResponseDto>(model);
        return response;
    }

    public virtual async Task<ApplicationClientsUpdateResponseDto> UpdateAsync(Guid id, ApplicationClientsUpdateDto input)
    {
        var response = new ApplicationClientsUpdateResponseDto();

        // Unlike create, no ApplicationId or Code is passed, so this method offers no way to
        // change either.
        var model = await _applicationClientsManager.UpdateAsync(
            id,
            input.Name,
            input.Synopsis,
            input.Logo,
            JsonHelper.SerializeObject(input.Config),
            input.Status,
            input.SEOTitle,
            input.SEOKeyword,
            input.SEODescription,
            input.Sort
        );

        model = await _applicationClientsRepository.UpdateAsync(model);

        response = ObjectMapper.Map<ApplicationClients, ApplicationClientsUpdateResponseDto>(model);
        return response;
    }

    public virtual async Task<PagedResultDto<ApplicationClientsPageResponseDto>> GetPageAsync(ApplicationClientsPageRequestDto input)
    {
        var response = new PagedResultDto<ApplicationClientsPageResponseDto>();

        // Only PageSize and the skip count from GetSkipCount shape the page; ordering is fixed
        // below by Sort descending.
        PagedAndSortedResultRequestDto pagedAndSortedResultRequestDto = new PagedAndSortedResultRequestDto
        {
            MaxResultCount = input.PageSize,
            SkipCount = input.GetSkipCount()
        };

        var queryable = await _applicationClientsRepository.GetQueryableAsync();

        // 查询
        var models = queryable
            .Where(clients => clients.ApplicationId == input.ApplicationId)
            .OrderByDescending(clients => clients.Sort)
            .WhereIf(
                input.Status.HasValue,
                x =>
                    x.Status == input.Status
            )
            .WhereIf(
                !string.IsNullOrEmpty(input.Keyword),
                x =>
                    x.Name.Contains(input.Keyword)
            );

        // The count is taken after filtering but before paging. With 25 matches and PageSize 10,
        // the total is 25 while the page holds at most 10 items.
        long totalCount = models.Count();

        var entities = models
            .PageBy(pagedAndSortedResultRequestDto)
            .ToList();

        var transformResult = ObjectMapper.Map<List<ApplicationClients>, List<ApplicationClientsPageResponseDto>>(entities);

        response = new PagedResultDto<ApplicationClientsPageResponseDto>(totalCount, transformResult);

        return response;
    }
}
