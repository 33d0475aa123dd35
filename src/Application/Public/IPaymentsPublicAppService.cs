/*
 * Public payment lookup that returns one payment DTO for the given Guid.
 */
using Volo.Abp.Application.Services;
using QuaviNia.XTime.Site.Application.Public.Dtos;

namespace QuaviNia.XTime.Site.Application.Public;

public interface IPaymentsPublicAppService : IApplicationService
{
    Task<PaymentDto> GetCreateOrderPayments(Guid id);
}
