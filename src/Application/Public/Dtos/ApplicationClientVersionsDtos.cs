/*
 * Public DTOs for checking a client version. The request names a client and its current Version.
 * The response pairs that version's Version, Synopsis and Status with a NewVersions list of
 * entries in the same shape.
 */
using QuaviNia.XTime.Site.Site.Enum.Application.ApplicationClients;

namespace QuaviNia.XTime.Site.Application.Public.Dtos;

public class ApplicationClientVersionsSelectRequestDto
{
    public Guid ApplicationClientId { get; set; }
    public string Version { get; set; }
}

public class ApplicationClientVersionsDtoNext
{
    public string Version { get; set; }
    public string Synopsis { get; set; }
    public ApplicationClientVersionStatus Status { get; set; }
}

public class ApplicationClientVersionsDto : ApplicationClientVersionsDtoNext
{
    public List<ApplicationClientVersionsDtoNext> NewVersions { get; set; }
}
