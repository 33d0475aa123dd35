/*
 * Category aggregate within a channel, optionally nested under another category through ParentId.
 * ContentQuantity is a stored count that nothing here recomputes. AutoMapper maps this entity to
 * the public CategoriesPageDto by matching names.
 */
using Volo.Abp.Domain.Entities;

namespace QuaviNia.XTime.Site.Site
{
    /// <summary>
    /// 分类
    /// </summary>
    public class Categories : AggregateRoot<Guid>
    {
        public Guid ChannelId { get; set; }
        public Guid? ParentId { get; set; }
        public string Code { get; set; }
        public string Title { get; set; }
        public string SubTitle { get; set; }
        public string Synopsis { get; set; }
        public string ICO { get; set; }
        public string Thumb { get; set; }
        public int ContentQuantity { get; set; }
        public string SEOTitle { get; set; }
        public string SEOKeywords { get; set; }
        public string SEODescription { get; set; }
    }
}
