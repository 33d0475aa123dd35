/*
 * Join entity pairing one brand with one category; the constructor sets both ids but not the
 * entity's own Id.
 */
using Volo.Abp.Domain.Entities;

namespace QuaviNia.XTime.Site.Site
{
    /// <summary>
    /// 品牌分类
    /// </summary>
    public class BrandCategories : Entity<Guid>
    {
        public Guid BrandId { get; set; }
        public Guid CategoryId { get; set; }

        public BrandCategories(Guid brandId, Guid categoryId)
        {
            BrandId = brandId;
            CategoryId = categoryId;
        }
    }
}
