/*
 * Admin DTOs for application clients. Config travels as a typed ApplicationClientConfigDto here,
 * while the ApplicationClients entity keeps it as JSON text. Create adds the owning application
 * and the code, which the update shape cannot change. Tenant and site never come from input and
 * appear only in responses. The page row leaves Config out, and the full DTO adds it back.
 */
using QuaviNia.XTime.Site.Application.App.Dtos;
using QuaviNia.XTime.Site.Site;

namespace QuaviNia.XTime.Site.Application.Admin.Dtos;

public class ApplicationClientsUpdateDto
{
    public string Name { get; set; }
    public string Synopsis { get; set; }
    public string Logo { get; set; }
    public ApplicationClientConfigDto Config { get; set; }
    public Status Status { get; set; }
    public string SEOTitle { get; set; }
    public string SEOKeyword { get; set; }
    public string SEODescription { get; set; }
    public int Sort { get; set; }
}

public class ApplicationClientsCreateDto : ApplicationClientsUpdateDto
{
    public Guid ApplicationId { get; set; }
    public string Code { get; set; }
}

public class ApplicationClientsPageResponseDto
{
    public Guid Id { get; set; }
    public Guid? TenantId { get; set; }
    /// <summary>
    /// ApplicationClientsManager copies this from the owning application when the client is
    /// created.
    /// </summary>
    public Guid? SiteId { get; set; }
    public Guid ApplicationId { get; set; }
    public string Name { get; set; }
    public string Code { get; set; }
    public string Synopsis { get; set; }
    public string Logo { get; set; }
    public Status Status { get; set; }
    public string SEOTitle { get; set; }
    public string SEOKeyword { get; set; }
    public string SEODescription { get; set; }
    public int Sort { get; set; }
}

public class ApplicationClientsDto : ApplicationClientsPageResponseDto
{
    public ApplicationClientConfigDto Config { get; set; }
}

public class ApplicationClientsCreateResponseDto : ApplicationClientsDto { }

public class ApplicationClientsUpdateResponseDto : ApplicationClientsDto { }

/// <summary>
/// Scopes paging to one application, with a nullable status and a keyword.
/// </summary>
public class ApplicationClientsPageRequestDto : PagedRequestDto
{
    public Guid ApplicationId { get; set; }
    public Status? Status { get; set; }
    public string Keyword { get; set; }
}
