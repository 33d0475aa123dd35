/*
 * Public brand shapes reuse the admin BrandsDto fields; the page request carries channel, initial
 * and keyword alongside the paging fields.
 */
namespace QuaviNia.XTime.Site.Site.Public.Dtos
{
    public class BrandsDto : Admin.Dtos.BrandsDto { }

    public class BrandsPageDto : BrandsDto { }

    public class BrandsPageRequestDto : PagedRequestDto
    {
        public Guid ChannelId { get; set; }
        public string Initial { get; set; }
        public string Keyword { get; set; }
    }
}
