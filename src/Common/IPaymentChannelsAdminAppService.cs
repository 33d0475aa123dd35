/*
 * Admin listing of payment channels as Id and Name rows, taking a keyword request.
 */
using QuaviNia.XTime.Site.Common.Admin.Dtos;
using Volo.Abp.Application.Services;

namespace QuaviNia.XTime.Site.Common;

public interface IPaymentChannelsAdminAppService : IApplicationService
{
    Task<List<PaymentChannelsListResponseDto>> GetListAsync(PaymentChannelsListRequestDto input);
}
