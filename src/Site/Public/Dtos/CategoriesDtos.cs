/*
 * Public category shapes: the page item holds the listing fields, the full DTO adds a channel
 * summary and SEO text, and the request pages within one channel.
 */
namespace QuaviNia.XTime.Site.Site.Public.Dtos
{
    public class CategoriesPageDto
    {
        public Guid Id { get; set; }
        public string Code { get; set; }
        public string Title { get; set; }
        public string SubTitle { get; set; }
        public string Synopsis { get; set; }
        public string ICO { get; set; }
        public string Thumb { get; set; }
        public int ContentQuantity { get; set; }
    }

    public class CategoriesDto : CategoriesPageDto
    {
        /// <summary>
        /// A nested Id and Title pair rather than the entity's bare ChannelId.
        /// </summary>
        public CategoriesDtoChannel Channel { get; set; }
        public string SEOTitle { get; set; }
        public string SEOKeywords { get; set; }
        public string SEODescription { get; set; }
    }

    public class CategoriesDtoChannel
    {
        public Guid Id { get; set; }
        public string Title { get; set; }
    }

    public class CategoriesPageRequestDto : PagedRequestDto
    {
        public Guid ChannelId { get; set; }
        public string Keyword { get; set; }
        /// <summary>
        /// Nullable to match the entity's ParentId.
        /// </summary>
        public Guid? ParentId { get; set; }
    }
}
