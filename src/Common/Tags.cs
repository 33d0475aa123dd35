/*
 * Tag entity with a Guid key and only a Name.
 */
using Volo.Abp.Domain.Entities;

namespace QuaviNia.XTime.Site.Common;

public class Tags : Entity<Guid>
{
    public string Name { get; set; }
}
