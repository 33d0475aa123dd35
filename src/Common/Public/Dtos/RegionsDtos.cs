/*
 * Public aliases of the admin region list request and row.
 */
namespace QuaviNia.XTime.Site.Common.Public.Dtos;

public class RegionsListRequestDto : Admin.Dtos.RegionsListRequestDto { }

public class RegionsListResponseDto : Admin.Dtos.RegionsListResponseDto { }
