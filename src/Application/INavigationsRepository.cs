/*
 * Generic Guid-keyed repository for navigation aggregates, with no extra queries.
 */
using Volo.Abp.Domain.Repositories;

namespace QuaviNia.XTime.Site.Application;

public interface INavigationsRepository : IRepository<Navigations, Guid> { }
