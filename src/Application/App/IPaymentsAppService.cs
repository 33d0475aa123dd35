/*
 * App-facing counterpart of the admin payments contract, built on the app-side DTOs: page a
 * client's payments and fetch one by id.
 */
using Volo.Abp.Application.Services;
using Volo.Abp.Application.Dtos;
using QuaviNia.XTime.Site.Application.App.Dtos;

namespace QuaviNia.XTime.Site.Application.App;

public interface IPaymentsAppService : IApplicationService
{
    Task<PagedResultDto<PaymentsPageDto>> GetPageAsync(PaymentsPageRequestDto input);
    Task<PaymentDto> GetCreateOrderPayments(Guid id);
}
