using Volo.Abp.Application.Services;
using QuaviNia.XTime.Site.User.Admin.Dtos;

namespace QuaviNia.XTime.Site.User;
public interface IUserRelationshipsAdminAppService : IApplicationService
{
    Task<List<UserRelationshipDto>> SelectAsync(string inviterCode, Guid userId);
}
