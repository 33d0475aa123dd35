using Volo.Abp.Domain.Repositories;

namespace QuaviNia.XTime.Site.User;
public interface IUserLoginProvidersRepository : IRepository<UserLoginProviders, Guid> { }
