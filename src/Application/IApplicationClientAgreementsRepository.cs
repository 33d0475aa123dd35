/*
 * Generic Guid-keyed repository for client agreement aggregates, with no extra queries.
 */
using Volo.Abp.Domain.Repositories;

namespace QuaviNia.XTime.Site.Application;

public interface IApplicationClientAgreementsRepository : IRepository<ApplicationClientAgreements, Guid> { }
