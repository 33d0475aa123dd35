/*
 * App-facing client DTO; it is the admin page row, so it never includes Config.
 */
namespace QuaviNia.XTime.Site.Application.App.Dtos;

public class ApplicationClientsDto : Admin.Dtos.ApplicationClientsPageResponseDto { }
