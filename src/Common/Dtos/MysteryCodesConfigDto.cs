/*
 * One Key/Value entry in a mystery code's configuration list.
 */
namespace QuaviNia.XTime.Site.Common.Dtos;

public class MysteryCodesConfigDto
{
    public string Key { get; set; }
    public string Value { get; set; }
}
