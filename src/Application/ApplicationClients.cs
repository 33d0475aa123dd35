/*
 * Audited, multi-tenant aggregate for an application client owned by one application.
 * ApplicationClientsManager copies SiteId from that application at creation. IMultiTenant lets the
 * framework filter queries by TenantId.
 */
using Volo.Abp.Domain.Entities.Auditing;
using QuaviNia.XTime.Site.Site;
using Volo.Abp.MultiTenancy;

namespace QuaviNia.XTime.Site.Application;

/// <summary>
/// 应用终端; Config 为 ApplicationClientConfigDto 的 JSON
/// </summary>
public class ApplicationClients : AuditedAggregateRoot<Guid>, IMultiTenant
{
    public Guid? TenantId { get; set; }
    public Guid? SiteId { get; set; }
    public Guid ApplicationId { get; set; }
    public string Name { get; set; }
    public string Code { get; set; }
    public string Synopsis { get; set; }
    public string Logo { get; set; }
    public string Config { get; set; }
    public Status Status { get; set; }
    public string SEOTitle { get; set; }
    public string SEOKeyword { get; set; }
    public string SEODescription { get; set; }
    public int Sort { get; set; }
}
