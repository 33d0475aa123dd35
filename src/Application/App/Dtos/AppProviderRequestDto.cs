/*
 * Request carrying an app code and platform app id for IAppLoginProvider.
 */
namespace QuaviNia.XTime.Site.Application.App.Dtos;

public class AppProviderRequestDto
{
    public string AppCode { get; set; }
    public string PlatformAppId { get; set; }
}
