/*
 * Admin DTOs for applications. The update shape holds name, code, synopsis, status and sort;
 * create adds site and type, and every response type is that create shape plus Id. Through these
 * DTOs, SiteId and Type therefore cannot change after creation.
 */
using QuaviNia.XTime.Site.Site;

namespace QuaviNia.XTime.Site.Application.Admin.Dtos;

public class ApplicationsUpdateDto
{
    public string Name { get; set; }
    public string Code { get; set; }
    public string Synopsis { get; set; }
    public Status Status { get; set; }
    public int Sort { get; set; }
}

public class ApplicationsCreateDto : ApplicationsUpdateDto
{
    public Guid? SiteId { get; set; }
    public int Type { get; set; }
}

public class ApplicationsDto : ApplicationsCreateDto
{
    public Guid Id { get; set; }
}

public class ApplicationsCreateResponseDto : ApplicationsDto { }

public class ApplicationsUpdateResponseDto : ApplicationsDto { }

public class ApplicationsPageResponseDto : ApplicationsDto { }

public class ApplicationsPageRequestDto : PagedRequestDto
{
    public Guid? SiteId { get; set; }
    public Status? Status { get; set; }
    public string Keyword { get; set; }
}
