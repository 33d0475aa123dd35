/*
 * Advert aggregate: a titled image and link that belongs to one advert space through
 * AdvertSpaceID.
 */
using Volo.Abp.Domain.Entities;

namespace QuaviNia.XTime.Site.Advert
{
    /// <summary>
    /// 推荐
    /// </summary>
    public class Adverts : AggregateRoot<Guid>
    {
        public Guid AdvertSpaceID { get; set; }
        public string Title { get; set; }
        public string Image { get; set; }
        public string Link { get; set; }
        public int Sort { get; set; }
    }
}
