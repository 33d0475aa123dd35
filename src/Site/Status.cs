namespace QuaviNia.XTime.Site.Site
{
    public enum Status
    {
        Normal,
        Disabled
    }
}
