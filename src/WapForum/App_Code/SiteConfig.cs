/*
 * Gives callers the site's name through SiteConfig.SiteInfo.
 */
using System.Configuration;

namespace ZoomLa.Components
{
    public class SiteInfo
    {
        public string SiteName { get; set; }
    }

    /// <summary>
    /// The site's settings, read from Web.config's appSettings.
    /// </summary>
    public static class SiteConfig
    {
        public static SiteInfo SiteInfo
        {
            get
            {
                // Each get builds a new SiteInfo, so setting SiteName on a returned object has no
                // effect on later reads.
                SiteInfo info = new SiteInfo();
                info.SiteName = ConfigurationManager.AppSettings["SiteName"];
                return info;
            }
        }
    }
}
