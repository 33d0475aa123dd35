/*
 * Admin DTOs for adverts in an advert space: one base shape reused unchanged for create and update
 * responses, a page row that adds the space name, and a paged, sorted request keyed by space code.
 */
using Volo.Abp.Application.Dtos;

namespace QuaviNia.XTime.Site.Advert.Admin.Dtos
{
    public class AdvertsDto
    {
        public Guid Id { get; set; }
        public Guid AdvertSpaceID { get; set; }
        public string Title { get; set; }
        public string Image { get; set; }
        public string Link { get; set; }
        public int Sort { get; set; }
    }

    public class AdvertsCreateResponseDto : AdvertsDto { }

    public class AdvertsUpdateResponseDto : AdvertsDto { }

    public class AdvertsPageDto : AdvertsDto
    {
        public string SpaceName { get; set; }
    }

    public class AdvertPageAdminRequest : PagedAndSortedResultRequestDto
    {
        public string AdvertSpaceCode { get; set; }
    }
}
