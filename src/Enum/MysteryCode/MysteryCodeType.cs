/*
 * Kinds of mystery code, with values 0 to 2 in declaration order.
 */
namespace QuaviNia.XTime.Site.Enum.MysteryCode;

public enum MysteryCodeType
{
    Normal,
    SceneCode,
    永久编码
}
