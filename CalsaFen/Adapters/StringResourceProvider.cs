/*
 * Looks up localized strings by resource name, first in the culture chosen with SetCulture and
 * then in the English resources loaded at construction. Format returns the text with literal \n
 * sequences turned into line breaks. FormatWithArgs also fills %s placeholders in order through
 * FormatString. SetCulture has to be called before either method, because the current resource set
 * stays null until then.
 */
using System;
using System.Globalization;
using System.Resources;
using CalsaFen.ObjectModel;
using CalsaFen.Resources;

namespace CalsaFen.Adapters
{
    /// <summary>
    /// Gets localized strings from the string resources.
    /// </summary>
    internal class StringResourceProvider : IStringResourceProvider
    {
        #region Fields

        // Default resource
        private readonly ResourceSet defaultResources;

        private ResourceSet currentResources;

        #endregion

        #region Constructor

        internal StringResourceProvider()
        {
            // Get default resources (english).
            var cultureInfo = CultureInfo.GetCultureInfo("en-US");
            // With createIfNotExists and tryParents both true, the set is loaded if it is not yet
            // loaded, and parent cultures are tried when a culture has no resources.
            defaultResources = StringResources.ResourceManager.GetResourceSet(cultureInfo, true, true);
        }

        #endregion

        #region IStringResourceProvider Members

        public void SetCulture(CultureInfo culture)
        {
            currentResources = StringResources.ResourceManager.GetResourceSet(culture, true, true);
        }

        public string Format(string name)
        {
            var result = currentResources.GetString(name);
            // An empty string also counts as missing, so a blank translation is replaced by the
            // English text. A name found in neither set gives null.
            if (string.IsNullOrEmpty(result))
            {
                // Replace the text by its default value if not found
                result = defaultResources.GetString(name);
            }

            // Replace \n by CR LF
            if (!string.IsNullOrEmpty(result))
            {
                // Matches the two characters backslash and n as stored in the resource text, not
                // an actual newline character.
                result = result.Replace("\\n", "\r\n");
            }

            return result;
        }

        public string FormatWithArgs(string name, params string[] parameters)
        {
            var result = Format(name);

            // A missing or empty resource is returned as it is, and its parameters are never
            // checked.
            if (!string.IsNullOrEmpty(result))
            {
                result = FormatString(result, parameters);
            }

            return result;
        }

        #endregion

        #region Helper Procedures

        /// <summary>
        /// Needs at least one %s and exactly one parameter per %s; otherwise it throws
        /// InvalidOperationException. Example: 'Open %s in %s' with a and b yields 'Open ' plus a,
        /// then ' in ' plus b, then the empty rest, giving 'Open a in b'.
        /// </summary>
        private static string FormatString(string text, params string[] parameters)
        {
            var str = "";
            var count = StringHelper.CountOccurrences(text, "%s");
            if (count == 0)
            {
                throw new InvalidOperationException("The following string has no parameters: '" + text + "'");
            }
            if (parameters.GetUpperBound(0) + 1 != count)
            {
                throw new InvalidOperationException("The number of parameters of the following string is wrong: '" + text + "'");
            }

            // Replace the parameters
            for (var i = 0; i < count; i++)
            {
                // Searches only the part not yet consumed, so a %s inside an inserted parameter is
                // never replaced.
                var pos = text.IndexOf("%s", StringComparison.Ordinal);
                if (pos >= 0)
                {
                    str = str + text.Substring(0, pos) + parameters[i];
                    text = text.Substring(pos + "%s".Length);
                }
            }
            // Whatever follows the last placeholder is appended here.
            str += text;
            return str;
        }

        #endregion

    }
}
