/*
 * Admin refund orders: read one, create, update remark and status, and page; served as
 * RefundOrdersAdmin. Update answers with the create response shape.
 */
using QuaviNia.XTime.Site.Payment.Admin.Dtos;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Application.Services;

namespace QuaviNia.XTime.Site.Payment;

public interface IRefundOrdersAdminAppService : IApplicationService
{
    Task<RefundOrdersDto> SelectAsync(Guid id);
    Task<RefundOrdersCreateResponseDto> CreateAsync(RefundOrdersCreateDto input);
    Task<RefundOrdersCreateResponseDto> UpdateAsync(Guid id, RefundOrdersUpdateDto input);
    Task<PagedResultDto<RefundOrdersPageResponseDto>> GetPageAsync(RefundOrdersPageRequestDto input);
}
