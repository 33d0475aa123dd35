/*
 * Cache key for a mystery code; a Code of "A1" renders as "MysteryCodes:A1".
 */
namespace QuaviNia.XTime.Site.Common;

public record MysteryCodesCacheKey(string Code)
{
    public override string ToString() => "MysteryCodes:" + Code;
}
