/*
 * Public contract that gets one client by id in the Public.Dtos shape.
 */
using Volo.Abp.Application.Services;
using QuaviNia.XTime.Site.Application.Public.Dtos;

namespace QuaviNia.XTime.Site.Application;

public interface IApplicationClientsPublicAppService : IApplicationService
{
    Task<ApplicationClientsDto> GetAsync(Guid id);
}
