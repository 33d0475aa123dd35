/*
 * Admin region lookup: the request carries ParentId, Level and Keyword, and each row returns Id,
 * Name and the same tree fields.
 */
namespace QuaviNia.XTime.Site.Common.Admin.Dtos;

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
