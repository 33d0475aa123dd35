/*
 * Admin DTOs for logistics companies, all built by inheritance from one create shape. Update uses
 * that shape unchanged, and the read, page and response types add only Id. The paging request adds
 * a Keyword on top of PagedRequestDto.
 */
using QuaviNia.XTime.Site.Enum;

namespace QuaviNia.XTime.Site.Common.Admin.Dtos;

public class LogisticsCompaniesCreateDto
{
    public string Name { get; set; }
    public string Code { get; set; }
    public string ICO { get; set; }
    public string Logo { get; set; }
    public string Synopsis { get; set; }
    public int Sort { get; set; }
    public LogisticsCompaniesStatus Status { get; set; }
}

public class LogisticsCompaniesUpdateDto : LogisticsCompaniesCreateDto { }

public class LogisticsCompaniesDto : LogisticsCompaniesCreateDto
{
    public Guid Id { get; set; }
}

public class LogisticsCompaniesPageDto : LogisticsCompaniesDto { }

public class LogisticsCompaniesCreateResponseDto : LogisticsCompaniesDto { }

public class LogisticsCompaniesUpdateResponseDto : LogisticsCompaniesDto { }

public class LogisticsCompaniesPageRequestDto : PagedRequestDto
{
    public string Keyword { get; set; }
}
