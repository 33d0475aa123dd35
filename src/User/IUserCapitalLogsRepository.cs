using Volo.Abp.Domain.Repositories;

namespace QuaviNia.XTime.Site.User;
public interface IUserCapitalLogsRepository : IRepository<UserCapitalLogs, Guid> { }
