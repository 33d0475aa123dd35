/*
 * Generic Guid-keyed repository contract for logistics companies, adding no methods.
 */
using Volo.Abp.Domain.Repositories;

namespace QuaviNia.XTime.Site.Common;

public interface ILogisticsCompaniesRepository : IRepository<LogisticsCompanies, Guid> { }
