/*
 * Creates and updates refund orders. CreateAsync inserts through the repository and stamps the
 * local creation time. UpdateAsync only edits the model it is given and leaves persistence to the
 * caller.
 */
using QuaviNia.XTime.Site.Enum.Pay;
using Volo.Abp.Domain.Services;

namespace QuaviNia.XTime.Site.Payment.Manager;

public class RefundOrdersManager : DomainService
{
    private readonly IRefundOrdersRepository _refundOrdersRepository;

    public RefundOrdersManager(IRefundOrdersRepository refundOrdersRepository)
    {
        _refundOrdersRepository = refundOrdersRepository;
    }

    /// <summary>
    /// SiteId, Remark and ComplateDate are left unset on a new order.
    /// </summary>
    public Task<RefundOrders> CreateAsync(Guid channelId, Guid paymentId, Guid orderId, string transactionId, string outTradeNumber, string outRefundNumber, int total, int refund, string reason, RefundStatus status)
    {
        return _refundOrdersRepository.InsertAsync(new RefundOrders
        {
            ChannelId = channelId,
            PaymentId = paymentId,
            OrderId = orderId,
            TransactionId = transactionId,
            OutTradeNumber = outTradeNumber,
            OutRefundNumber = outRefundNumber,
            Total = total,
            Refund = refund,
            Reason = reason,
            Status = status,
            CreateDate = DateTime.Now
        });
    }

    public Task<RefundOrders> UpdateAsync(RefundOrders model, string remark, RefundStatus status)
    {
        model.Remark = remark;
        model.Status = status;
        // 退款结束(非处理中)时记下完成时间
        if (status != RefundStatus.Processing) model.ComplateDate ??= DateTime.Now;
        return Task.FromResult(model);
    }
}
