/*
 * Public alias of the admin client page response, adding no fields.
 */
namespace QuaviNia.XTime.Site.Application.Public.Dtos;

public class ApplicationClientsDto : Admin.Dtos.ApplicationClientsPageResponseDto { }
