/*
 * Cache key for one advert space's adverts, rendered as a fixed prefix plus the space id.
 */
namespace QuaviNia.XTime.Site.Advert;

public record AdvertSpaceAdvertsCacheKey(Guid AdvertSpaceId)
{
    public override string ToString() => "AdvertSpaceAdverts:" + AdvertSpaceId;
}
