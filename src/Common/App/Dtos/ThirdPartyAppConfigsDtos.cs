/*
 * App-side third-party settings shapes; the read type adds APIKey and Config to the admin page row
 * fields.
 */
namespace QuaviNia.XTime.Site.Common.App.Dtos;

public class ThirdPartyAppConfigsSelectRequestDto : Admin.Dtos.ThirdPartyAppConfigsSelectRequestDto { }

/// <summary>
/// Without the secret key
/// </summary>
public class ThirdPartyAppConfigsDto : Admin.Dtos.ThirdPartyAppConfigsPageResponseDto
{
    public string APIKey { get; set; }
    public Dictionary<string, string> Config { get; set; }
}
