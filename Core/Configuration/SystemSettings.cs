namespace Allabex.Core.Configuration
{
    using System.Configuration;

    /// <summary>
    /// The platform settings; they hold no values yet.
    /// </summary>
    public class SystemSettings : CustomSettings<SystemSettings, PlatformConfigSection>
    {
    }

    public class PlatformConfigSection : ConfigurationSection
    {
    }
}
