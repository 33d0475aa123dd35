/*
 * Request and response shapes for file-server administration. Every create, update, read and page
 * shape inherits the same nine fields from FileServersCreateDto, and the read shapes add Id.
 * Upload-token requests carry either a file name or a path, and the token response returns a key,
 * a token and a link address.
 */
namespace QuaviNia.XTime.Site.File.Admin.Dtos;

public class FileServersCreateDto
{
    public string Title { get; set; }
    public string Code { get; set; }
    public string ICO { get; set; }
    public string LinkAddress { get; set; }
    public string AccessKey { get; set; }
    public string SecretKey { get; set; }
    public string Bucket { get; set; }
    public int Sort { get; set; }
    public bool IsDefault { get; set; }
}

public class FileServersUpdateDto : FileServersCreateDto { }

public class FileServersDto : FileServersCreateDto
{
    public Guid Id { get; set; }
}

public class FileServersPageDto : FileServersDto { }

public class FileServersCreateResponseDto : FileServersDto { }

public class FileServersUpdateResponseDto : FileServersDto { }

/// <summary>
/// Keyword narrows the page; PageIndex and PageSize come from PagedRequestDto.
/// </summary>
public class FileServersPageRequestDto : PagedRequestDto
{
    public string Keyword { get; set; }
}

public class FileServersUploadTokenRequestDto
{
    public string FileName { get; set; }
}

public class FileServersUploadSpecifyPathTokenRequestDto
{
    public string FilePath { get; set; }
}

public class FileServersUploadTokenResponseDto
{
    public string Key { get; set; }
    public string Token { get; set; }
    public string LinkAddress { get; set; }
}
