/*
 * Generic Guid-keyed repository for client version aggregates, with no extra queries.
 */
using Volo.Abp.Domain.Repositories;

namespace QuaviNia.XTime.Site.Application;

public interface IApplicationClientVersionsRepository : IRepository<ApplicationClientVersions, Guid> { }
