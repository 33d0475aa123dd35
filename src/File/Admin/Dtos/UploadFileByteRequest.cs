/*
 * Raw bytes to upload, with the path to store them under.
 */
namespace QuaviNia.XTime.Site.File.Admin.Dtos;

public class UploadFileByteRequest
{
    public byte[] Data { get; set; }
    public string FilePath { get; set; }
}
