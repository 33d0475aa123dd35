/*
 * Admin DTOs for third-party app settings, layered so that update carries the editable fields,
 * create adds SiteId, and the full read shape adds Id. Config travels here as a string dictionary,
 * while the entity stores it as a single string, so conversion happens outside these types.
 */
namespace QuaviNia.XTime.Site.Common.Admin.Dtos;

public class ThirdPartyAppConfigsUpdateDto
{
    public string Title { get; set; }
    public string Code { get; set; }
    public string Synopsis { get; set; }
    public string Logo { get; set; }
    public string AppID { get; set; }
    public string APIKey { get; set; }
    public string SecretKey { get; set; }
    public Dictionary<string, string> Config { get; set; }
}

public class ThirdPartyAppConfigsCreateDto : ThirdPartyAppConfigsUpdateDto
{
    public Guid SiteId { get; set; }
}

public class ThirdPartyAppConfigsDto : ThirdPartyAppConfigsCreateDto
{
    public Guid Id { get; set; }
}

public class ThirdPartyAppConfigsCreateResponseDto : ThirdPartyAppConfigsDto { }

/// <summary>
/// Page rows omit APIKey, SecretKey and Config and list only the descriptive fields.
/// </summary>
public class ThirdPartyAppConfigsPageResponseDto
{
    public Guid Id { get; set; }
    public Guid SiteId { get; set; }
    public string Title { get; set; }
    public string Code { get; set; }
    public string Synopsis { get; set; }
    public string Logo { get; set; }
    public string AppID { get; set; }
}

public class ThirdPartyAppConfigsSelectRequestDto
{
    public Guid SiteId { get; set; }
    public string Code { get; set; }
}

public class ThirdPartyAppConfigsPageRequestDto : PagedRequestDto
{
    public string Keyword { get; set; }
}
