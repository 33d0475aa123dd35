using Volo.Abp.Domain.Entities;
using QuaviNia.XTime.Site.Enum.User;

namespace QuaviNia.XTime.Site.User;
/// <summary>
/// 用户关系（Layer 1 为直接邀请人）
/// </summary>
public class UserRelationships : Entity<Guid>
{
    public Guid UserId { get; set; }
    public Guid InviterId { get; set; }
    public int Layer { get; set; }
    public UserRelationshipStatus Status { get; set; }
    public DateTime CreateDate { get; set; }
}
