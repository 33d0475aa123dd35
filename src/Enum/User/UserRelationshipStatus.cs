namespace QuaviNia.XTime.Site.Enum.User;
/// <summary>
/// 用户关系状态
/// </summary>
public enum UserRelationshipStatus
{
    Normal = 1,
    Disabled = 2
}
