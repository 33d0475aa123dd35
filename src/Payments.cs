using Volo.Abp.Domain.Entities.Auditing;
using QuaviNia.XTime.Site.Application.App.EnumPayments;

namespace QuaviNia.XTime.Site;

/// <summary>
/// 支付记录; ClientId 为应用终端 Id
/// </summary>
public class Payments : CreationAuditedAggregateRoot<Guid>
{
    public Guid ClientId { get; set; }
    public PayStatus Status { get; set; }
}
