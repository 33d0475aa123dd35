/*
 * Refund order request and response shapes. The create shape carries channel, payment and order
 * ids, WeChat and merchant numbers, integer total and refund amounts, and a reason. The update
 * shape carries only remark and status. The read shapes add id, site, remark, status, and creation
 * and completion times. The page request filters by optional ids, numbers, date ranges and status.
 */
using QuaviNia.XTime.Site.Enum.Pay;

namespace QuaviNia.XTime.Site.Payment.Admin.Dtos;

public class RefundOrdersCreateDto
{
    public Guid ChannelId { get; set; }
    public Guid PaymentId { get; set; }
    public Guid OrderId { get; set; }
    public string TransactionId { get; set; }
    public string OutTradeNumber { get; set; }
    public string OutRefundNumber { get; set; }
    public int Total { get; set; }
    public int Refund { get; set; }
    public string Reason { get; set; }
}

public class RefundOrdersUpdateDto
{
    public string Remark { get; set; }
    public RefundStatus Status { get; set; }
}

public class RefundOrdersDto : RefundOrdersCreateDto
{
    public Guid Id { get; set; }
    public Guid? SiteId { get; set; }
    public string Remark { get; set; }
    public RefundStatus Status { get; set; }
    public DateTime CreateDate { get; set; }
    public DateTime? ComplateDate { get; set; }
}

public class RefundOrdersCreateResponseDto : RefundOrdersDto { }

public class RefundOrdersPageResponseDto : RefundOrdersDto { }

public class RefundOrdersPageRequestDto : PagedRequestDto
{
    public Guid? OrderId { get; set; }
    public Guid? ChannelId { get; set; }
    public Guid? SiteId { get; set; }
    public Guid? PaymentId { get; set; }
    public string TransactionId { get; set; }
    public string OutTradeNumber { get; set; }
    public string OutRefundNumber { get; set; }
    /// <summary>
    /// The date filters are DateOnly while the stored times are DateTime, so each range bound is a
    /// whole day.
    /// </summary>
    public DateOnly? CreateStartDate { get; set; }
    public DateOnly? CreateEndDate { get; set; }
    public DateOnly? ComplateStartDate { get; set; }
    public DateOnly? ComplateEndDate { get; set; }
    public RefundStatus? Status { get; set; }
}
