/*
 * Public channel DTO with exactly the app DTO's fields, mapped separately.
 */
namespace QuaviNia.XTime.Site.Site.Public.Dtos
{
    public class ChannelsDto : App.Dtos.ChannelsDto { }
}
