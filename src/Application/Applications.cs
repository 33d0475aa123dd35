/*
 * Audited application aggregate. SiteId may be null, and DisplayName is a read-only alias of Name
 * that always follows it.
 */
using Volo.Abp.Domain.Entities.Auditing;
using QuaviNia.XTime.Site.Site;

namespace QuaviNia.XTime.Site.Application;

/// <summary>
/// 应用
/// </summary>
public class Applications : AuditedAggregateRoot<Guid>
{
    public Guid? SiteId { get; set; }
    public string Name { get; set; }
    public string DisplayName => Name;
    public string Code { get; set; }
    public string Synopsis { get; set; }
    public Status Status { get; set; }
    public int Type { get; set; }
    public int Sort { get; set; }
}
