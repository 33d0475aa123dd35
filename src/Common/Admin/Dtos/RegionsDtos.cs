namespace QuaviNia.XTime.Site.Common.Admin.Dtos;

/// <summary>
/// Zero or empty means no filter
/// </summary>
public class RegionsListRequestDto
{
    public int ParentId { get; set; }
    public int Level { get; set; }
    public string Keyword { get; set; }
}

public class RegionsListResponseDto
{
    public int Id { get; set; }
    public string Name { get; set; }
    public int ParentId { get; set; }
    public int Level { get; set; }
}
