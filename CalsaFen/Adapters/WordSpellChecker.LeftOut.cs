/*
 * Checks spelling by driving a Word application through late-bound COM calls made with reflection.
 * InitializeLanguage starts Word, creates one blank document, keeps its content range and
 * spelling-errors collection, and then loads the requested language. CheckSpelling writes each
 * text into that range and reads the error count. LoadLanguage records languages whose spelling
 * dictionary is available and throws for the others. Close quits Word and releases the COM objects
 * it holds, after which CheckSpelling reports every text as correct until InitializeLanguage runs
 * again.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using CalsaFen.HostExtensibility.Abstractions;
using CalsaFen.ObjectModel;

namespace CalsaFen.Adapters
{

    /// <summary>
    /// Manage an instance of Word application to check spelling.
    /// </summary>
    internal class WordSpellChecker : ISpellChecker
    {
        #region Fields

        /// <summary>
        /// Supplies the localized messages for the exceptions thrown when Word or a language is
        /// missing.
        /// </summary>
        private readonly IStringResourceProvider resources;

        // Word classes
        private Type wordType; // Application class

        // Word objects
        private object word; // Application instance
        /// <summary>
        /// Each Type field is taken from its object with GetType and used later to invoke members
        /// on that object.
        /// </summary>
        private Type documentsType;
        private object documents;
        private Type documentType;
        private object document;
        private Type spellingErrorsType;
        private object spellingErrors;
        private Type rangeType;
        private object range;

        /// <summary>
        /// Dictionary (LCID, language)
        /// </summary>
        private Dictionary<int, string> loadedLanguages;

        #endregion

        #region Constructor

        internal WordSpellChecker(IStringResourceProvider resourceProvider)
        {
            resources = resourceProvider;
        }

        #endregion

        #region ISpellChecker Members

        /// <summary>
        /// Initializes the check spelling
        /// </summary>
        /// <param name="languageId">Language ID of dictionary to check</param>
        /// <remarks>This method must be called before the spelling is checked</remarks>
        public void InitializeLanguage(int languageId)
        {
            CreateWordApplication();

            // Each initialization starts a new dictionary, so languages from an earlier session
            // are not kept.
            loadedLanguages = new Dictionary<int, string>();
            LoadLanguage(languageId);
        }

        /// <summary>
        /// Returns an empty string before initialization or after Close. For an ID that was not
        /// loaded, TryGetValue sets name to null, so null is returned.
        /// </summary>
        public string GetLanguageName(int languageId)
        {
            string name = "";
            if (loadedLanguages != null)
            {
                loadedLanguages.TryGetValue(languageId, out name);
            }

            return name;
        }

        /// <summary>
        /// Checks the spelling of the specified text
        /// </summary>
        /// <param name="text">Text to check.</param>
        /// <param name="languageId">Language ID of dictionary to check (ex: 1036, 2060...)</param>
        /// <returns>True if no error found, otherwise False.</returns>
        public bool CheckSpelling(string text, int languageId)
        {
            var parameters = new object[1];
            var result = true;

            // Without a document, before InitializeLanguage or after Close, the text is reported
            // as correct.
            if (document != null)
            {
                // Set text and locale
                parameters[0] = text;
                // The same range is overwritten on every call, so only the latest text is in the
                // document.
                rangeType.InvokeMember("Text", BindingFlags.PutDispProperty, null, range, parameters, CultureInfo.InvariantCulture);

                parameters[0] = languageId;
                // The language ID is set after the text, so it is applied to the range's new
                // content.
                rangeType.InvokeMember("LanguageID", BindingFlags.PutDispProperty, null, range, parameters, CultureInfo.InvariantCulture);

                // Check errors
                var errorCount = (int) spellingErrorsType.InvokeMember("Count", BindingFlags.GetProperty, null, spellingErrors, null, CultureInfo.InvariantCulture);
                // Reads the Count of the collection fetched at creation after the text has been
                // set; any error at all makes the result false.
                if (errorCount > 0)
                {
                    result = false;
                }
            }

            return result;
        }

        public void Close()
        {
            CloseWord();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Create an instance of Word and initialize it.
        /// </summary>
        private void CreateWordApplication()
        {
            // Create class
            wordType = Type.GetTypeFromProgID("Word.Application");
            // GetTypeFromProgID returns null when the ProgID is not registered, and that is
            // reported as Word not being installed.
            if (wordType == null)
            {
                var msg = resources.GetLocalizedString("MsgMicrosoftWordNotInstalled");
                throw new ExtensibilityException(msg);
            }

            // Create instance
            word = CreateWordInstance();
            if (word != null)
            {
                // Get the documents collection
                documents = wordType.InvokeMember("Documents", BindingFlags.GetProperty, null, word, null, CultureInfo.InvariantCulture);
                // Each step of the Documents, Add, Content, SpellingErrors chain throws
                // NullReferenceException if Word returns nothing, and the fields set before it
                // stay assigned.
                if (documents == null)
                {
                    throw new NullReferenceException("Could not get Documents from Word application.");
                }

                // Create a new document
                documentsType = documents.GetType();
                // Adds one blank document that is reused as the work area for all later checks.
                document = documentsType.InvokeMember("Add", BindingFlags.Public | BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.InvokeMethod, null, documents, null, CultureInfo.InvariantCulture);
                if (document == null)
                {
                    throw new NullReferenceException("Could not add document to Word document collection.");
                }

                // Get content range
                documentType = document.GetType();
                range = documentType.InvokeMember("Content", BindingFlags.GetProperty, null, document, null, CultureInfo.InvariantCulture);
                if (range == null)
                {
                    throw new NullReferenceException("Could not get Content from document.");
                }

                // Get spelling error
                rangeType = range.GetType();
                spellingErrors = rangeType.InvokeMember("SpellingErrors", BindingFlags.GetProperty, null, range, null, CultureInfo.InvariantCulture);
                if (spellingErrors == null)
                {
                    throw new NullReferenceException("Could not get SpellingErrors from content.");
                }

                // Get count of spelling error
                spellingErrorsType = spellingErrors.GetType();
            }
        }

        /// <summary>
        /// Creates an instance of Word application.
        /// </summary>
        /// <returns>Instance of Word application.</returns>
        private object CreateWordInstance()
        {
            object application;
            try
            {
                // Fails if Word is not installed
                application = Activator.CreateInstance(wordType);
            }
            catch (Exception ex)
            {
                // Any failure to create the instance is rethrown as ExtensibilityException,
                // carrying the localized text, a blank line and the original message.
                var msg = resources.GetLocalizedString("MsgMicrosoftWordNotInstalled");
                msg += "\r\n"; // NOTRANS
                msg += "\r\n"; // NOTRANS
                msg += ex.Message;

                throw new ExtensibilityException(msg);
            }

            return application;
        }

        /// <summary>
        /// Returns at once for a language that is already loaded or when no Word type is set. Needs
        /// the dictionary created by InitializeLanguage.
        /// </summary>
        public void LoadLanguage(int languageId)
        {
            var parameters = new object[1];
            object languages = null;
            object language = null;
            object activeDictionary = null;
            var notInstalled = false;

            // If language is already loaded, do nothing
            if (loadedLanguages.ContainsKey(languageId))
            {
                return;
            }

            if (wordType == null)
            {
                return;
            }

            try
            {
                // Get languages subobject
                languages = wordType.InvokeMember("Languages", BindingFlags.GetProperty, null, word, null, CultureInfo.InvariantCulture);

                // Get the language
                parameters[0] = languageId;
                language = languages.GetType().InvokeMember("Item", BindingFlags.InvokeMethod, null, languages, parameters, CultureInfo.InvariantCulture);

                // Get ActiveSpellingDictionary to check if the language is installed
                activeDictionary = language.GetType().InvokeMember("ActiveSpellingDictionary", BindingFlags.GetProperty, null, language, null, CultureInfo.InvariantCulture);

                // A null ActiveSpellingDictionary means Word has no dictionary for that language,
                // so a name is recorded only for languages that have one.
                if (activeDictionary != null)
                {
                    var langName = language.GetType().InvokeMember("NameLocal", BindingFlags.GetProperty, null, language, null, CultureInfo.InvariantCulture);
                    loadedLanguages.Add(languageId, langName.ToString());
                }
                else
                {
                    notInstalled = true;
                }
            }
            catch (Exception)
            {
                // Any failure while reaching the language is treated the same as a language that
                // is not installed.
                notInstalled = true;
            }
            finally
            {
                // Release com object
                if (activeDictionary != null)
                {
                    // The intermediate COM objects are released whether or not the lookup
                    // succeeded, innermost first.
                    Marshal.ReleaseComObject(activeDictionary);
                }
                if (language != null)
                {
                    Marshal.ReleaseComObject(language);
                }
                if (languages != null)
                {
                    Marshal.ReleaseComObject(languages);
                }
            }

            if (notInstalled)
            {
                // Builds a readable ID for the message; for example, 1036 becomes 0x40C. The
                // culture's native name is added in parentheses when CultureInfo accepts the ID.
                var number = "0x" + languageId.ToString("X", CultureInfo.InvariantCulture);
                try
                {
                    var culture = new CultureInfo(languageId);
                    number += " (" + culture.NativeName + ")";
                }
                catch
                {
                }

                var msg = resources.GetFormattedString("MsgMicrosoftWordLanguageNotInstalled", number);
                throw new ExtensibilityException(msg);
            }
        }

        /// <summary>
        /// Close the check spelling.
        /// </summary>
        private void CloseWord()
        {
            var parameters = new object[1];

            if (loadedLanguages != null)
            {
                // The dictionary is cleared before Word is touched, so GetLanguageName returns an
                // empty string even if closing Word throws later.
                loadedLanguages.Clear();
                loadedLanguages = null;
            }

            if (word != null)
            {
                try
                {
                    // Close document
                    if (document != null)
                    {
                        // Close is called with a single argument, passed here as 0.
                        parameters[0] = 0;
                        documentType.InvokeMember("Close", BindingFlags.InvokeMethod, null, document, parameters, CultureInfo.InvariantCulture);
                    }

                    // Close program
                    wordType.InvokeMember("Quit", BindingFlags.InvokeMethod, null, word, null, CultureInfo.InvariantCulture);
                }
                finally
                {
                    // Release com object
                    if (spellingErrors != null)
                    {
                        // The releases run in the finally block, so they happen even if Close or
                        // Quit throws. They go from the innermost object out to the application,
                        // and each field is set to null so a second Close skips them.
                        Marshal.ReleaseComObject(spellingErrors);
                        spellingErrors = null;
                    }
                    if (range != null)
                    {
                        Marshal.ReleaseComObject(range);
                        range = null;
                    }
                    if (document != null)
                    {
                        Marshal.ReleaseComObject(document);
                        document = null;
                    }
                    if (documents != null)
                    {
                        Marshal.ReleaseComObject(documents);
                        documents = null;
                    }
                    if (word != null)
                    {
                        Marshal.ReleaseComObject(word);
                        word = null;
                    }
                }
            }
        }

        #endregion
    }
}
