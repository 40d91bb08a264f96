/*
 * Loads a typed configuration section and keeps the settings object built from it in a static
 * slot. Each closed settings type has its own Current, and Create must run before anything reads
 * it.
 */
namespace Allabex.Core.Configuration
{
    using System.Configuration;

    /// <summary>
    /// Settings built from the config file's section named after TSection's type.
    /// </summary>
    public abstract class CustomSettings<TSettings, TSection>
        where TSettings : CustomSettings<TSettings, TSection>, new()
        where TSection : ConfigurationSection
    {
        public static TSettings Current { get; private set; }

        public TSection Section { get; private set; }

        public static TSettings Create()
        {
            // The section is looked up by the bare type name. A missing section gives null, so
            // Section is null, and a section of another type makes the cast throw.
            var section = (TSection)ConfigurationManager.GetSection(typeof(TSection).Name);

            // Each call replaces Current with a fresh instance.
            Current = new TSettings { Section = section };
            return Current;
        }
    }
}
