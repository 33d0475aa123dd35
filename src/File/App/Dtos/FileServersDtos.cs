namespace QuaviNia.XTime.Site.File.App.Dtos;

public class FileServersUploadTokenRequestDto
{
    public Guid ApplicationClientId { get; set; }
    public string FileName { get; set; }
}

public class FileServersUploadTokenResponseDto
{
    public string Key { get; set; }
    public string Token { get; set; }
    public string LinkAddress { get; set; }
}
