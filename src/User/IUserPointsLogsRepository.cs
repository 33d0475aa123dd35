using Volo.Abp.Domain.Repositories;

namespace QuaviNia.XTime.Site.User;
public interface IUserPointsLogsRepository : IRepository<UserPointsLogs, Guid> { }
