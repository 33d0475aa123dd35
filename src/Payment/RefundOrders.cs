/*
 * Refund order record linking channel, payment and order ids with WeChat transaction, trade and
 * refund numbers, integer total and refund amounts, reason, remark and status. RefundOrdersManager
 * sets ComplateDate once the status leaves Processing.
 */
using QuaviNia.XTime.Site.Enum.Pay;
using Volo.Abp.Domain.Entities;

namespace QuaviNia.XTime.Site.Payment;

/// <summary>
/// 退款订单
/// </summary>
public class RefundOrders : AggregateRoot<Guid>
{
    public Guid? SiteId { get; set; }
    public Guid ChannelId { get; set; }
    public Guid PaymentId { get; set; }
    public Guid OrderId { get; set; }
    public string TransactionId { get; set; }
    public string OutTradeNumber { get; set; }
    public string OutRefundNumber { get; set; }
    public int Total { get; set; }
    public int Refund { get; set; }
    public string Reason { get; set; }
    public string Remark { get; set; }
    public RefundStatus Status { get; set; }
    public DateTime CreateDate { get; set; }
    public DateTime? ComplateDate { get; set; }
}
