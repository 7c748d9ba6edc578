using System.Globalization;
using System.Resources;

namespace CalsaFen.Resources
{
    /// <summary>
    /// The localized strings of the add-in (StringResources.resx; en-US is the neutral language).
    /// </summary>
    internal class StringResources
    {
        private static ResourceManager resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                // The manager is created on first access and then kept. The base name must match
                // the namespace and name of the embedded resx, or lookups throw
                // MissingManifestResourceException.
                if (resourceManager == null)
                {
                    resourceManager = new ResourceManager("CalsaFen.Resources.StringResources", typeof(StringResources).Assembly);
                }
                return resourceManager;
            }
        }

        internal static CultureInfo Culture { get; set; }
    }
}
