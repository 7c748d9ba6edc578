/*
 * Substring helpers that split text at delimiters. Searches are ordinal, and can be made
 * case-insensitive through GetStringComparison. When nothing matches, the public helpers return an
 * empty string rather than null, unless ReturnExpressionIfDelimiterNotFound.Yes asks for the input
 * back.
 */
using System;
using System.Globalization;

namespace OperatingSystemDependencies.Libraries
{
    internal static class StringLibrary
    {
        /// <summary>
        /// Finds the first delimiter1, then the first delimiter2 after it, and returns the text
        /// between them. Example: a[bc]d with [ and ] gives bc. A missing delimiter, nothing
        /// between the two, or a null or empty expression gives an empty string.
        /// </summary>
        internal static string GetStringBetweenDelimiters(string expression, string delimiter1, string delimiter2)
        {
            string resultExpression = "";
            int index1; // Fisrt position
            int index2; // Final position
            int length; // lenght of des

            if (String.IsNullOrEmpty(expression) == false)
            {
                index1 = expression.IndexOf(delimiter1, StringComparison.Ordinal); // it seeks the fisrt coincidence of delimitador1
                if (index1 >= 0)
                {
                    // Starting the search after delimiter1 keeps an identical delimiter2, such as
                    // a quote, from matching the same occurrence.
                    index2 = expression.IndexOf(delimiter2, index1 + delimiter1.Length, StringComparison.Ordinal); //it seeks the next coincidence, delimitador2

                    if (index2 >= 0)
                    {

                        length = index2 - (index1 + delimiter1.Length);

                        if (length > 0)
                        {
                            resultExpression = expression.Substring(index1 + delimiter1.Length, length);
                        }


                    }
                }
            }

            return resultExpression;
        }

        /// <summary>
        /// Trims the value, then keeps removing one outer pair while the value starts with
        /// character1 and ends with character2, trimming again after each pass. Example: ' (( a ))
        /// ' with ( and ) gives 'a'. Null returns an empty string.
        /// </summary>
        internal static string RemoveMatchingCharactersAroundString(string value, char character1, char character2)
        {
            string result = "";

            if (value != null)
            {
                result = value.Trim();

                // Length > 1 keeps a single character from being stripped as a pair, for example
                // one lone quote when character1 and character2 are the same.
                if (true
                    && result.Length > 1
                    && result.StartsWith(character1.ToString(CultureInfo.InvariantCulture), StringComparison.Ordinal)
                    && result.EndsWith(character2.ToString(CultureInfo.InvariantCulture), StringComparison.Ordinal))
                {
                    do
                    {
                        result = result.Substring(1, result.Length - 2);
                        result = result.Trim();

                        // A value such as () becomes empty after one pass and the loop stops here.
                        if (String.IsNullOrEmpty(result))
                        {
                            break;
                        }
                    }
                    while (result.Length > 1
                    && result.StartsWith(character1.ToString(CultureInfo.InvariantCulture), StringComparison.Ordinal)
                    && result.EndsWith(character2.ToString(CultureInfo.InvariantCulture), StringComparison.Ordinal));
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the text before the last delimiter. The index must be &gt; 0, so a delimiter at
        /// position 0 counts as not found. Example: C:\a\b with \ gives C:\a, while \a gives an
        /// empty string, or \a when the flag is Yes. A null or empty delimiter gives an empty
        /// string whatever the flag is.
        /// </summary>
        internal static string GetStringBeforeLastOccurrenceOfString(string expression, string delimiter, ReturnExpressionIfDelimiterNotFound returnExpressionIfDelimiterNotFound, IgnoreCase ignoreCase = IgnoreCase.No)
        {

            string resultExpression = "";
            int index;
            StringComparison stringComparison = GetStringComparison(ignoreCase);

            if (string.IsNullOrEmpty(expression) == false && string.IsNullOrEmpty(delimiter) == false)
            {
                index = expression.LastIndexOf(delimiter, stringComparison);

                if (index > 0)
                {
                    resultExpression = expression.Substring(0, index);
                }
                else if (returnExpressionIfDelimiterNotFound == ReturnExpressionIfDelimiterNotFound.Yes)
                {
                    resultExpression = expression;
                }
            }

            return resultExpression;
        }

        /// <summary>
        /// Returns the text after the last delimiter. A delimiter at index 0 is accepted here, so
        /// \a gives a, and a delimiter at the very end gives an empty string.
        /// </summary>
        internal static string GetStringAfterLastOccurrenceOfString(string expression, string delimiter, ReturnExpressionIfDelimiterNotFound returnExpressionIfDelimiterNotFound, IgnoreCase ignoreCase = IgnoreCase.No)
        {
            string resultExpression = "";
            StringComparison stringComparison = GetStringComparison(ignoreCase);

            if (String.IsNullOrEmpty(expression) == false)
            {
                int index;

                index = expression.LastIndexOf(delimiter, stringComparison);

                if (index >= 0)
                {
                    resultExpression = expression.Substring(index + delimiter.Length);
                }
                else if (returnExpressionIfDelimiterNotFound == ReturnExpressionIfDelimiterNotFound.Yes)
                {
                    resultExpression = expression;
                }
            }

            return resultExpression;
        }

        /// <summary>
        /// Text before the first delimiter, again requiring index &gt; 0. Example: a=b=c with =
        /// gives a, while =b counts as not found.
        /// </summary>
        internal static string GetStringBeforeFirstOccurrenceOfString(string expression, string delimiter, ReturnExpressionIfDelimiterNotFound returnExpressionIfDelimiterNotFound, IgnoreCase ignoreCase = IgnoreCase.No)
        {
            string resultExpression = "";
            StringComparison stringComparison = GetStringComparison(ignoreCase);

            if (String.IsNullOrEmpty(expression) == false)
            {
                int index;

                index = expression.IndexOf(delimiter, stringComparison);

                if (index > 0)
                {
                    resultExpression = expression.Substring(0, index);
                }
                else if (returnExpressionIfDelimiterNotFound == ReturnExpressionIfDelimiterNotFound.Yes)
                {
                    resultExpression = expression;
                }
            }

            return resultExpression;
        }
        /// <summary>
        /// Text after the first delimiter. Example: a=b=c with = gives b=c.
        /// </summary>
        internal static string GetStringAfterFirstOccurrenceOfString(string expression, string delimiter, ReturnExpressionIfDelimiterNotFound returnExpressionIfDelimiterNotFound, IgnoreCase ignoreCase = IgnoreCase.No)
        {
            string resultExpression = "";
            StringComparison stringComparison = GetStringComparison(ignoreCase);

            if (String.IsNullOrEmpty(expression) == false)
            {
                int index;

                index = expression.IndexOf(delimiter, stringComparison);

                if (index >= 0)
                {
                    resultExpression = expression.Substring(index + delimiter.Length);
                }
                else if (returnExpressionIfDelimiterNotFound == ReturnExpressionIfDelimiterNotFound.Yes)
                {
                    resultExpression = expression;
                }
            }

            return resultExpression;
        }

        /// <summary>
        /// Maps IgnoreCase.Yes to OrdinalIgnoreCase and any other value to Ordinal, so no search
        /// depends on the current culture.
        /// </summary>
        private static StringComparison GetStringComparison(IgnoreCase ignoreCase)
        {
            StringComparison stringComparison;

            if (ignoreCase == IgnoreCase.Yes)
            {
                stringComparison = StringComparison.OrdinalIgnoreCase;
            }
            else
            {
                stringComparison = StringComparison.Ordinal;
            }

            return stringComparison;
        }
    }
}
