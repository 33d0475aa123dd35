/*
 * Result of an upload: the stored file name and the file server address.
 */
namespace QuaviNia.XTime.Site.File.Admin.Dtos;

public class UploadFileResponse
{
    public string FileName { get; set; }
    public string FileServerUrl { get; set; }
}
