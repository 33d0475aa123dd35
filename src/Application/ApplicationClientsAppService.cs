/*
 * Read-only service that returns one application client by id. It loads the client from the
 * repository and maps it to ApplicationClientsDto.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Volo.Abp;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Domain.Repositories;
using QuaviNia.XTime.Site.Application.App.Dtos;
using QuaviNia.XTime.Site.Exceptions;

namespace QuaviNia.XTime.Site.Application;

public class ApplicationClientsAppService : SiteAppService, IApplicationClientsAppService
{
    private readonly IApplicationClientsRepository _applicationClientsRepository;

    public ApplicationClientsAppService(
        IApplicationClientsRepository applicationClientsRepository
    )
    {
        _applicationClientsRepository = applicationClientsRepository;
    }

    /// <summary>
    /// The pre-created DTO is discarded. The result is either the mapped entity or
    /// DataNotExistsErrorException naming "id" when the lookup gives null.
    /// </summary>
    public virtual async Task<ApplicationClientsDto> GetAsync(Guid id)
    {
        var response = new ApplicationClientsDto();

        var model = await _applicationClientsRepository.GetAsync(id);

        if (model == null)
        {
            throw new DataNotExistsErrorException(nameof(id));
        }

        response = ObjectMapper.Map<ApplicationClients, ApplicationClientsDto>(model);
        return response;
    }
}
