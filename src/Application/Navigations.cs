/*
 * Full-audited navigation aggregate scoped by application client, with ApplicationId stored
 * alongside and an optional ParentId. Full auditing adds soft-delete fields, so a deleted row can
 * remain in storage.
 */
using Volo.Abp.Domain.Entities.Auditing;
using QuaviNia.XTime.Enum;

namespace QuaviNia.XTime.Site.Application;

/// <summary>
/// 导航; SiteId 为空表示主体(Host)导航
/// </summary>
public class Navigations : FullAuditedAggregateRoot<Guid>
{
    public string Title { get; set; }
    public string Code { get; set; }
    public string ICO { get; set; }
    public string Url { get; set; }
    public string Parameter { get; set; }
    public string Permission { get; set; }
    public string PageFilePath { get; set; }
    public Guid ApplicationClientId { get; set; }
    public Guid ApplicationId { get; set; }
    public Guid? SiteId { get; set; }
    public Guid? ParentId { get; set; }
    public TargetType TargetType { get; set; }
    public int PageType { get; set; }
    public bool IsShow { get; set; }
    public bool IsRecommend { get; set; }
    public bool CacheAble { get; set; }
    public string Highlight { get; set; }
    public string Redirect { get; set; }
    public string Meta { get; set; }
    public string MetaUrl { get; set; }
    public int Sort { get; set; }

    /// <summary>
    /// Sort also has a public setter; NavigationsManager writes it through this method.
    /// </summary>
    public void SetSort(int sort) => Sort = sort;
}
