/*
 * Generic Guid-keyed repository for application aggregates, with no extra queries.
 */
using Volo.Abp.Domain.Repositories;

namespace QuaviNia.XTime.Site.Application;

public interface IApplicationsRepository : IRepository<Applications, Guid> { }
