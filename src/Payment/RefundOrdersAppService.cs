/*
 * Application service for refund orders that holds only the injected refund orders repository and
 * defines no operations of its own.
 */
using QuaviNia.XTime.Site.Payment;
using Volo.Abp.Application.Services;

namespace QuaviNia.XTime.Site.Payment;

public class RefundOrdersAppService : SiteAppService, IRefundOrdersAppService
{
    private readonly IRefundOrdersRepository _refundOrdersRepository;

    public RefundOrdersAppService(IRefundOrdersRepository refundOrdersRepository) : base()
    {
        _refundOrdersRepository = refundOrdersRepository;
    }

}
