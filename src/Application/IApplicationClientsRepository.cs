/*
 * Generic Guid-keyed repository for application client aggregates, with no extra queries.
 */
using Volo.Abp.Domain.Repositories;

namespace QuaviNia.XTime.Site.Application;

public interface IApplicationClientsRepository : IRepository<ApplicationClients, Guid> { }
