/*
 * Public aliases of the admin logistics company paging request and row.
 */
namespace QuaviNia.XTime.Site.Common.Public.Dtos;

public class LogisticsCompaniesPageRequestDto : Admin.Dtos.LogisticsCompaniesPageRequestDto { }

public class LogisticsCompaniesPageDto : Admin.Dtos.LogisticsCompaniesPageDto { }
