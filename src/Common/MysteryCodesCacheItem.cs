/*
 * Cache copy of a mystery code that flattens the entity's fields, including Id, and makes Config
 * publicly settable.
 */
using QuaviNia.XTime.Site.Enum.MysteryCode;

namespace QuaviNia.XTime.Site.Common;

public class MysteryCodesCacheItem
{
    public Guid Id { get; set; }
    public string Code { get; set; }
    public string Config { get; set; }
    public Guid? UserId { get; set; }
    public MysteryCodeType Type { get; set; }
    public DateTime ExpirationDate { get; set; }
}
