/*
 * Public navigation paging request adds ParentCode; the response reuses the host navigation shape.
 */
namespace QuaviNia.XTime.Site.Application.Public.Dtos;

public class NavigationsPageRequestDto : Host.Dtos.NavigationsPageRequestDto
{
    public string ParentCode { get; set; }
}

public class NavigationsPageResponseDto : Host.Dtos.NavigationsDto { }
