/*
 * Remote-file download request that also names the target application client.
 */
namespace QuaviNia.XTime.Site.File.Admin.Dtos;

public class DownloadRemoteFileRequest : DownloadRemoteFileTenantRequestDto
{
    public Guid ApplicationClientId { get; set; }
}
