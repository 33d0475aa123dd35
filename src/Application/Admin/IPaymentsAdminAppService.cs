/*
 * Admin contract that pages the payments of an application client and fetches one payment DTO for
 * a given id.
 */
using Volo.Abp.Application.Services;
using Volo.Abp.Application.Dtos;
using QuaviNia.XTime.Site.Application.Admin.Dtos;

namespace QuaviNia.XTime.Site.Application.Admin;

public interface IPaymentsAdminAppService : IApplicationService
{
    Task<PagedResultDto<PaymentsPageDto>> GetPageAsync(PaymentsPageRequestDto input);
    Task<PaymentDto> GetCreateOrderPayments(Guid id);
}
