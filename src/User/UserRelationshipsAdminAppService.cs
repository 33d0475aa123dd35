/*
 * Resolves up to two layers of inviters for a user. An inviter code is looked up through the
 * mystery-code service, and its config entry keyed userid gives the layer-1 inviter. That
 * inviter's own normal layer-1 relationship supplies layer 2. The user's stored normal
 * relationships are used only when no code yields an inviter.
 */
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Uow;
using QuaviNia.XTime.Site.Common;
using QuaviNia.XTime.Site.Enum.User;
using QuaviNia.XTime.Site.User.Admin.Dtos;

namespace QuaviNia.XTime.Site.User
{
    public class UserRelationshipsAdminAppService : SiteAppService, IUserRelationshipsAdminAppService
    {
        private readonly IUserRelationshipsRepository _userRelationshipsRepository;
        private readonly IMysteryCodesPublicAppService _mysteryCodesPublicAppService;
        public UserRelationshipsAdminAppService(
            IUserRelationshipsRepository userRelationshipsRepository,
            IMysteryCodesPublicAppService mysteryCodesPublicAppService
        )
            : base()
        {
            _userRelationshipsRepository = userRelationshipsRepository;
            _mysteryCodesPublicAppService = mysteryCodesPublicAppService;
        }

        /// <summary>
        /// 选择用户关系（根据用户Id）
        /// </summary>
        [UnitOfWork]
        public virtual async Task<List<UserRelationshipDto>> SelectAsync(string inviterCode, Guid userId)
        {
            // An empty list is returned for an empty user id, and for a user with neither a usable
            // code nor stored relationships.
            var result = new List<UserRelationshipDto>();

            if (userId == Guid.Empty)
            {
                return result;
            }

            var inviterId = Guid.Empty;

            #region 查询邀请人通过奥秘码

            if (!string.IsNullOrEmpty(inviterCode))
            {
                var codeResponse = await _mysteryCodesPublicAppService.GetAsync(inviterCode);
                if (codeResponse != null && codeResponse.Config != null)
                {
                    // The key match ignores case by lowercasing both sides, so keys such as
                    // "UserId" or "USERID" both match. When several keys match, the first one
                    // wins.
                    var config = codeResponse.Config.FirstOrDefault(x => x.Key.ToLower() == "userid");
                    if (config != null)
                    {
                        // A value that does not parse leaves inviterId as Guid.Empty, so the block
                        // below is skipped and nothing is added for this code.
                        Guid.TryParse(config.Value, out inviterId);
                        if (inviterId != Guid.Empty)
                        {
                            result.Add(new UserRelationshipDto()
                            {
                                InviterId = inviterId,
                                Layer = 1
                            });

                            // Layer 2 is the inviter's own inviter. For example, if C uses B's
                            // code and B's layer-1 row points at A, the result is B at layer 1 and
                            // A at layer 2. Only relationships in Normal status count.
                            var inviterLayer1 = await _userRelationshipsRepository.FirstOrDefaultAsync(x => x.UserId == inviterId && x.Layer == 1 && x.Status == UserRelationshipStatus.Normal);

                            if (inviterLayer1 != null)
                            {
                                result.Add(new UserRelationshipDto()
                                {
                                    InviterId = inviterLayer1.InviterId,
                                    Layer = 2
                                });
                            }
                        }
                    }
                }
            }

            #endregion

            // 已邀请人Code创建账号关系
            if (result.Any())
            {
                // A resolved code takes priority. In that case the stored relationships of userId
                // are never read.
                return result;
            }

            #region 查当前账号关系（有推荐人的情况）

            // This fallback copies each stored Normal relationship of the user with its stored
            // layer, in the order the repository returns them.
            var inviters = await _userRelationshipsRepository.GetListAsync(x => x.UserId == userId && x.Status == UserRelationshipStatus.Normal);
            if (inviters != null)
            {
                inviters.ForEach(x =>
                {
                    result.Add(
                        new UserRelationshipDto()
                        {
                            InviterId = x.InviterId,
                            Layer = x.Layer
                        });
                });
                return result;
            }

            #endregion

            return result;
        }
    }
}
