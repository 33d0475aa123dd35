using Volo.Abp.Domain.Repositories;

namespace QuaviNia.XTime.Site.User;
public interface IUserRelationshipsRepository : IRepository<UserRelationships, Guid> { }
