/*
 * Audited client version aggregate. Only ApplicationClientVersionsManager fills the numeric parts,
 * so assigning Version directly leaves them stale. Config is kept as a single string.
 */
using Volo.Abp.Domain.Entities.Auditing;
using QuaviNia.XTime.Site.Site.Enum.Application.ApplicationClients;

namespace QuaviNia.XTime.Site.Application;

/// <summary>
/// 终端版本; Major/Minor/Build/Revision 由 Version 拆出
/// </summary>
public class ApplicationClientVersions : AuditedAggregateRoot<Guid>
{
    public Guid ApplicationClientId { get; set; }
    public string Version { get; set; }
    public int Major { get; set; }
    public int Minor { get; set; }
    public int Build { get; set; }
    public int Revision { get; set; }
    public string Synopsis { get; set; }
    public ApplicationClientVersionStatus Status { get; set; }
    public string Config { get; set; }
    public int Sort { get; set; }
}
