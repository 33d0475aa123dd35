/*
 * Third-party app settings entity scoped by SiteId. It holds display fields, AppID, APIKey and
 * SecretKey, and stores Config as one string.
 */
using Volo.Abp.Domain.Entities;

namespace QuaviNia.XTime.Site.Common;

public class ThirdPartyAppConfigs : Entity<Guid>
{
    public Guid SiteId { get; set; }
    public string Title { get; set; }
    public string Code { get; set; }
    public string Synopsis { get; set; }
    public string Logo { get; set; }
    public string AppID { get; set; }
    public string APIKey { get; set; }
    public string SecretKey { get; set; }
    /// <summary>
    /// JSON of a string dictionary
    /// </summary>
    public string Config { get; set; }
}
