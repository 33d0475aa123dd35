/*
 * Remote file address and file name, without any client id.
 */
namespace QuaviNia.XTime.Site.File.Admin.Dtos;

public class DownloadRemoteFileTenantRequestDto
{
    public string RemoteFileUrl { get; set; }
    public string FileName { get; set; }
}
