/*
 * App-facing contract that gets one client by id, without its Config.
 */
using Volo.Abp.Application.Services;
using QuaviNia.XTime.Site.Application.App.Dtos;

namespace QuaviNia.XTime.Site.Application;

public interface IApplicationClientsAppService : IApplicationService
{
    Task<ApplicationClientsDto> GetAsync(Guid id);
}
