/*
 * Mystery code entity: a code string with an optional owner, a type and an expiry. Config can
 * change only through SetConfig, which stores the given string as is.
 */
using QuaviNia.XTime.Site.Enum.MysteryCode;
using Volo.Abp.Domain.Entities;

namespace QuaviNia.XTime.Site.Common;

public class MysteryCodes : Entity<Guid>
{
    public string Code { get; set; }
    /// <summary>
    /// JSON of a list of {Key, Value}
    /// </summary>
    public string Config { get; private set; }
    public Guid? UserId { get; set; }
    public MysteryCodeType Type { get; set; }
    public DateTime ExpirationDate { get; set; }

    public void SetConfig(string config) => Config = config;
}
