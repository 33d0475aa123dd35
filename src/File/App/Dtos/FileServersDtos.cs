/*
 * App-side upload-token shapes: the admin request plus an application client id.
 */
namespace QuaviNia.XTime.Site.File.App.Dtos;

public class FileServersUploadTokenRequestDto : Admin.Dtos.FileServersUploadTokenRequestDto
{
    public Guid ApplicationClientId { get; set; }
}

public class FileServersUploadTokenResponseDto : Admin.Dtos.FileServersUploadTokenResponseDto { }
