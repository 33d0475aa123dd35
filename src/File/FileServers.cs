/*
 * Per-tenant settings for an object storage server: address, access and secret keys, bucket, sort
 * order and a default flag.
 */
using Volo.Abp.Domain.Entities;
using Volo.Abp.MultiTenancy;

namespace QuaviNia.XTime.Site.File;

/// <summary>
/// 文件服务器(对象存储)
/// </summary>
public class FileServers : AggregateRoot<Guid>, IMultiTenant
{
    /// <summary>
    /// Under ABP multi-tenancy, a null value marks a host-level record.
    /// </summary>
    public Guid? TenantId { get; set; }
    public string Title { get; set; }
    public string Code { get; set; }
    public string ICO { get; set; }
    public string LinkAddress { get; set; }
    public string AccessKey { get; set; }
    public string SecretKey { get; set; }
    public string Bucket { get; set; }
    public int Sort { get; set; }
    public bool IsDefault { get; set; }
}
