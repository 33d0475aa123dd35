/*
 * Region tree node with an int key, a parent Id and a level.
 */
using Volo.Abp.Domain.Entities;

namespace QuaviNia.XTime.Site.Common;

public class Regions : Entity<int>
{
    public string Name { get; set; }
    public int ParentId { get; set; }
    public int Level { get; set; }
}
