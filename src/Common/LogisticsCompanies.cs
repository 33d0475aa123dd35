/*
 * Logistics company entity with a Guid key, holding display fields, a sort position and a status;
 * it does not implement IMultiTenant.
 */
using QuaviNia.XTime.Site.Enum;
using Volo.Abp.Domain.Entities;

namespace QuaviNia.XTime.Site.Common;

public class LogisticsCompanies : Entity<Guid>
{
    public string Name { get; set; }
    public string Code { get; set; }
    public string ICO { get; set; }
    public string Logo { get; set; }
    public string Synopsis { get; set; }
    public int Sort { get; set; }
    public LogisticsCompaniesStatus Status { get; set; }
}
