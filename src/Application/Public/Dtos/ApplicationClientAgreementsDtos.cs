/*
 * Carry a client agreement's text to public callers, plus the lookup pair of client id and Code
 * used to fetch one.
 */
namespace QuaviNia.XTime.Site.Application.Public.Dtos;

public class ApplicationClientAgreementsDto
{
    public Guid Id { get; set; }
    public Guid ApplicationClientId { get; set; }
    public string Code { get; set; }
    public string Title { get; set; }
    public string Content { get; set; }
}

public class ApplicationClientAgreementsGetRequestDto
{
    public Guid ApplicationClientId { get; set; }
    public string Code { get; set; }
}
