/*
 * Public read-only access to client agreements, fetched either by Id or by a client and Code pair.
 */
using Volo.Abp.Application.Services;
using QuaviNia.XTime.Site.Application.Public.Dtos;

namespace QuaviNia.XTime.Site.Application.Public;

public interface IApplicationClientAgreementsPublicAppService : IApplicationService
{
    Task<ApplicationClientAgreementsDto> GetAsync(Guid id);
    Task<ApplicationClientAgreementsDto> GetAsync(ApplicationClientAgreementsGetRequestDto input);
}
