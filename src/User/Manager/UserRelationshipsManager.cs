using Volo.Abp.Domain.Services;
using QuaviNia.XTime.Helper;
using QuaviNia.XTime.Site.Common;
using QuaviNia.XTime.Site.Enum.User;
using QuaviNia.XTime.Site.Exceptions;

namespace QuaviNia.XTime.Site.User.Manager;
public class UserRelationshipsManager : DomainService
{
    private readonly IUserRelationshipsRepository _userRelationshipsRepository;
    private readonly IMysteryCodesRepository _mysteryCodesRepository;

    public UserRelationshipsManager(IUserRelationshipsRepository userRelationshipsRepository, IMysteryCodesRepository mysteryCodesRepository)
    {
        _userRelationshipsRepository = userRelationshipsRepository;
        _mysteryCodesRepository = mysteryCodesRepository;
    }

    /// <summary>
    /// 通过邀请人奥秘码（配置项 UserId）创建一级用户关系并保存
    /// </summary>
    public virtual async Task<UserRelationships> CreateAsync(Guid userId, string inviterCode, UserRelationshipStatus status)
    {
        var mysteryCode = await _mysteryCodesRepository.FirstOrDefaultAsync(x => x.Code == inviterCode);
        if (mysteryCode == null) throw new DataNotExistsErrorException(nameof(inviterCode));

        var config = JsonHelper.Deserialize<List<KeyValuePair<string, string>>>(mysteryCode.Config);
        Guid.TryParse(config?.FirstOrDefault(x => string.Equals(x.Key, "UserId", StringComparison.OrdinalIgnoreCase)).Value, out var inviterId);
        if (inviterId == Guid.Empty) throw new ParameterValueErrorException(nameof(inviterCode));

        return await _userRelationshipsRepository.InsertAsync(new UserRelationships
        {
            UserId = userId,
            InviterId = inviterId,
            Layer = 1,
            Status = status,
            CreateDate = DateTime.Now
        });
    }
}
