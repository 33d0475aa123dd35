/*
 * Brand aggregate owned by a channel; BrandsManager sets ChannelId only on creation and rewrites
 * every other field on each update. Status defaults to Normal.
 */
using Volo.Abp.Domain.Entities;

namespace QuaviNia.XTime.Site.Site
{
    /// <summary>
    /// 品牌
    /// </summary>
    public class Brands : AggregateRoot<Guid>
    {
        public Guid ChannelId { get; set; }
        public string Name { get; set; }
        public string Abbreviation { get; set; }
        public string ICO { get; set; }
        public string Code { get; set; }
        public string Initial { get; set; }
        public string Synopsis { get; set; }
        public Status Status { get; set; }
        public int Sort { get; set; }
    }
}
