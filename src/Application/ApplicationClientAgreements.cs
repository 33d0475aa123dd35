/*
 * Client agreement aggregate: a coded, titled block of content attached to one application client.
 */
using Volo.Abp.Domain.Entities;

namespace QuaviNia.XTime.Site.Application;

/// <summary>
/// 终端协议
/// </summary>
public class ApplicationClientAgreements : AggregateRoot<Guid>
{
    public Guid ApplicationClientId { get; set; }
    public string Code { get; set; }
    public string Title { get; set; }
    public string Content { get; set; }
}
