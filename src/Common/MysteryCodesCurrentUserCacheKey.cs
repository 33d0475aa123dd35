/*
 * Per-user cache key: its text is "MysteryCodesCurrentUser:" followed by the user's Guid.
 */
namespace QuaviNia.XTime.Site.Common;

public record MysteryCodesCurrentUserCacheKey(Guid UserId)
{
    public override string ToString() => "MysteryCodesCurrentUser:" + UserId;
}
