/*
 * Admin DTOs for client versions. Requests carry the version as one text plus a string dictionary
 * config. Responses also expose the numeric Major, Minor, Build and Revision parts taken from that
 * text, and they omit Config. Create adds the owning client and the sort order, which the update
 * shape cannot change.
 */
using QuaviNia.XTime.Site.Site.Enum.Application.ApplicationClients;

namespace QuaviNia.XTime.Site.Application.Admin.Dtos;

public class ApplicationClientVersionsUpdateDto
{
    public string Version { get; set; }
    public string Synopsis { get; set; }
    public ApplicationClientVersionStatus Status { get; set; }
    /// <summary>
    /// The entity keeps Config as a single string, so this dictionary has to be converted on its
    /// way to and from ApplicationClientVersions.Config.
    /// </summary>
    public Dictionary<string, string> Config { get; set; }
}

public class ApplicationClientVersionsCreateDto : ApplicationClientVersionsUpdateDto
{
    public Guid ApplicationClientId { get; set; }
    public int Sort { get; set; }
}

public class ApplicationClientVersionsDto
{
    public Guid Id { get; set; }
    public Guid ApplicationClientId { get; set; }
    public string Version { get; set; }
    public int Major { get; set; }
    public int Minor { get; set; }
    public int Build { get; set; }
    public int Revision { get; set; }
    public string Synopsis { get; set; }
    public ApplicationClientVersionStatus Status { get; set; }
    public int Sort { get; set; }
}

public class ApplicationClientVersionsCreateResponseDto : ApplicationClientVersionsDto { }

public class ApplicationClientVersionsUpdateResponseDto : ApplicationClientVersionsDto { }

public class ApplicationClientVersionsPageResponseDto : ApplicationClientVersionsDto { }

public class ApplicationClientVersionsPageRequestDto : PagedRequestDto
{
    public Guid ApplicationClientId { get; set; }
    public ApplicationClientVersionStatus? Status { get; set; }
}
