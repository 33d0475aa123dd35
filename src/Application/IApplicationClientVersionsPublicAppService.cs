/*
 * Public contract that picks one client version from a selection request and returns it in the
 * Public.Dtos shape.
 */
using Volo.Abp.Application.Services;
using QuaviNia.XTime.Site.Application.Public.Dtos;

namespace QuaviNia.XTime.Site.Application;

public interface IApplicationClientVersionsPublicAppService : IApplicationService
{
    Task<ApplicationClientVersionsDto> Select(ApplicationClientVersionsSelectRequestDto input);
}
