/*
 * Cache key; a Code of "A1" renders as "LoginScenes:A1".
 */
namespace QuaviNia.XTime.Site.Common;

public record LoginScenesCacheKey(string Code)
{
    public override string ToString() => "LoginScenes:" + Code;
}
