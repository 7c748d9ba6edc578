/*
 * Checks the spelling of single lines of text by driving Word through late-bound COM calls.
 * Initialize starts Word, adds one blank document and keeps its Content range and that range's
 * SpellingErrors collection in fields. Each CheckSpelling call overwrites the content's text, sets
 * its language ID and reads the error count, so every line reuses the same document. HasDictionary
 * asks Word's Languages collection for an active spelling dictionary and caches the local language
 * name that GetLanguageName returns. Shutdown closes the document without saving, quits Word and
 * releases the COM references held in fields.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using CalsaFen.ObjectModel;

namespace CalsaFen.Adapters
{
    /// <summary>
    /// Adapter to Microsoft Word through late binding.
    /// </summary>
    class WordSpellChecker : IHostMessages
    {
        /// <summary>
        /// Used for localized strings, message boxes and exception reporting.
        /// </summary>
        private PackageHost host;
        /// <summary>
        /// Each Type/object pair holds a COM object and its runtime type, because members are
        /// called by name through InvokeMember rather than through typed interfaces.
        /// </summary>
        private Type wordType;
        private object wordApplication;
        private Type documentsType;
        private object documents;
        private Type documentType;
        private object document;
        private Type spellingErrorsType;
        private object spellingErrors;
        private Type contentType;
        private object content;
        /// <summary>
        /// Maps a language ID to Word's local name for it, only for languages found to have an
        /// active dictionary; it is null before Initialize and after Release.
        /// </summary>
        private Dictionary<int, string> languageNames;

        /// <summary>
        /// Returns true only when Word started and the requested language has a dictionary; on
        /// failure the user has already been shown a message or the host has handled the exception.
        /// </summary>
        public bool Initialize(IAdapterHostProvider hostProvider, int language)
        {
            // Throws InvalidCastException if the provider is not a PackageHost.
            host = (PackageHost)hostProvider;
            
            bool result = InitializeWord();
            if (result)
            {
                // The cache is created only once the Word objects exist; HasDictionary
                // dereferences it without a null check.
                languageNames = new Dictionary<int, string>();
                result = HasDictionary(language);
            }

            return result;
        }

        /// <summary>
        /// Calling this before Initialize or after Shutdown throws, because the name cache is null
        /// then.
        /// </summary>
        public bool EnsureLanguage(int language)
        {
            bool result = HasDictionary(language);
            return result;
        }

        /// <summary>
        /// Returns "" only when the cache is null; for an uncached language TryGetValue overwrites
        /// result with null.
        /// </summary>
        public string GetLanguageName(int language)
        {
            string result = "";

            if (languageNames != null)
            {
                languageNames.TryGetValue(language, out result);
            }
            return result;
        }

        /// <summary>
        /// Returns true without checking when no document exists, and false when Word reports any
        /// error or a COM call fails. For example, text with one misspelled word gives Count 1 and
        /// so false.
        /// </summary>
        public bool CheckSpelling(string text, int language)
        {
            object[] args = new object[1];

            int count = 0;
            bool result = true;

            if (document != null)
            {
                try
                {
                    // Replace content with text of the line
                    args[0] = text;
                    // Assigning Text replaces the whole document content, so errors from the
                    // previous line do not carry over.
                    contentType.InvokeMember("Text", BindingFlags.PutDispProperty, null, content, args, CultureInfo.InvariantCulture);

                    // Set language
                    args[0] = language;
                    // Set after the text so the language applies to the content range that now
                    // holds the new line.
                    contentType.InvokeMember("LanguageID", BindingFlags.PutDispProperty, null, content, args, CultureInfo.InvariantCulture);
                    
                    // Count is read from the collection fetched once during initialization, not
                    // from a fresh SpellingErrors object.
                    count = (int)spellingErrorsType.InvokeMember("Count", BindingFlags.GetProperty, null, spellingErrors, null, CultureInfo.InvariantCulture);
                    if (count > 0)
                    {
                        result = false;
                    }
                }
                catch (Exception ex)
                {
                    // A failed check is treated as misspelled, so callers never see an unchecked
                    // line pass.
                    result = false;
                    host.HandleException(ex, "");
                }
            }

            return result;
        }

        public void Shutdown()
        {
            Release();
        }

        /// <summary>
        /// Walks the chain ProgID, application, Documents, new document, Content, SpellingErrors; a
        /// null at any step throws into the catch, which reports it and leaves the result false.
        /// Fields assigned before the failure remain set for Release to clean up.
        /// </summary>
        private bool InitializeWord()
        {
            string msg = null;
            bool result = false;

            try
            {
                // Returns null when the ProgID is not registered, that is, when Word is not
                // installed.
                wordType = Type.GetTypeFromProgID("Word.Application");
                if (wordType == null)
                {
                    msg = host.GetString("MsgMicrosoftWordNotInstalled");
                    host.ShowMessage(msg, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    // CreateInstance has already shown its own message when it returns null, so no
                    // further message is shown here.
                    wordApplication = CreateInstance();

                    if (wordApplication != null)
                    {
                        documents = wordType.InvokeMember("Documents", BindingFlags.GetProperty, null, wordApplication, null, CultureInfo.InvariantCulture);

                        if (documents == null)
                        {
                            throw new NullReferenceException("Could not get Documents from Word application.");
                        }
                        else
                        {
                            documentsType = documents.GetType();
                            // Called with no arguments, so Word creates a new blank document.
                            document = documentsType.InvokeMember("Add", BindingFlags.InvokeMethod | BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly, null, documents, null, CultureInfo.InvariantCulture);

                            if (document == null)
                            {
                                throw new NullReferenceException("Could not add document to Word document collection.");
                            }
                            else
                            {
                                documentType = document.GetType();
                                content = documentType.InvokeMember("Content", BindingFlags.GetProperty, null, document, null, CultureInfo.InvariantCulture);
                                if (content == null)
                                {
                                    throw new NullReferenceException("Could not get Content from document.");
                                }
                                else
                                {
                                    contentType = content.GetType();
                                    spellingErrors = contentType.InvokeMember("SpellingErrors", BindingFlags.GetProperty, null, content, null, CultureInfo.InvariantCulture);
                                    if (spellingErrors == null)
                                    {
                                        throw new NullReferenceException("Could not get SpellingErrors from content.");
                                    }
                                    else
                                    {
                                        spellingErrorsType = spellingErrors.GetType();
                                        result = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                host.HandleException(ex, "");
            }

            return result;
        }

        /// <summary>
        /// Starts the Word COM server; if that fails, shows the not-installed message followed by
        /// the exception text and returns null.
        /// </summary>
        private object CreateInstance()
        {
            string msg;
            object instance = null;

            try
            {
                instance = Activator.CreateInstance(wordType);
            }
            catch (Exception ex)
            {
                msg = host.GetString("MsgMicrosoftWordNotInstalled");
                msg += Environment.NewLine;
                msg += Environment.NewLine;
                msg += ex.Message;
                host.ShowMessage(msg, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return instance;
        }

        private bool HasDictionary(int language)
        {
            bool hasDict = false;
            object[] args = new object[1];
            object languages = null;
            object oLanguage = null;
            object oDictionary = null;
            object oNameLocal = null;

            // Only languages that have a dictionary are cached, so a missing language is queried
            // again and its message shown again on every call.
            if (languageNames.ContainsKey(language))
            {
                hasDict = true;
            }
            else
            {
                // A non-null wordType does not guarantee that wordApplication exists; if it does
                // not, the call below throws and the catch reports the language as not installed.
                if (wordType != null)
                {
                    try
                    {
                        languages = wordType.InvokeMember("Languages", BindingFlags.GetProperty, null, wordApplication, null, CultureInfo.InvariantCulture);
                        args[0] = language;
                        // An ID that Word does not know makes Item throw, and that is reported the
                        // same way as a missing dictionary.
                        oLanguage = languages.GetType().InvokeMember("Item", BindingFlags.InvokeMethod, null, languages, args, CultureInfo.InvariantCulture);
                        oDictionary = oLanguage.GetType().InvokeMember("ActiveSpellingDictionary", BindingFlags.GetProperty, null, oLanguage, null, CultureInfo.InvariantCulture);
                        if (oDictionary != null)
                        {
                            hasDict = true;
                            oNameLocal = oLanguage.GetType().InvokeMember("NameLocal", BindingFlags.GetProperty, null, oLanguage, null, CultureInfo.InvariantCulture);
                            languageNames.Add(language, oNameLocal.ToString());
                        }
                        else
                        {
                            LanguageNotInstalled(language);
                        }
                    }
                    catch (Exception)
                    {
                        // Any COM failure while probing is reported to the user as a missing
                        // language rather than passed to the host.
                        LanguageNotInstalled(language);
                    }
                    finally
                    {
                        // These intermediate objects are not kept in fields, so they are released
                        // here, in reverse order of acquisition, whether or not the probe
                        // succeeded.
                        if (oDictionary != null)
                        {
                            Marshal.ReleaseComObject(oDictionary);
                            oDictionary = null;
                        }

                        if (oLanguage != null)
                        {
                            Marshal.ReleaseComObject(oLanguage);
                            oLanguage = null;
                        }

                        if (languages != null)
                        {
                            Marshal.ReleaseComObject(languages);
                            languages = null;
                        }
                    }
                }
            }

            return hasDict;
        }

        /// <summary>
        /// Shows the language as hex plus its native name when .NET knows the culture. For example,
        /// 1033 becomes "0x409 (English (United States))".
        /// </summary>
        private void LanguageNotInstalled(int language)
        {
            string msg = null;
            string sLanguage = null;
            CultureInfo culture = null;

            sLanguage = "0x" + language.ToString("X", CultureInfo.InvariantCulture);

            try
            {
                // Throws for IDs that .NET cannot map to a culture; the empty catch then leaves
                // only the hex form.
                culture = new CultureInfo(language);
                sLanguage += " (" + culture.NativeName + ")";
            }
            catch
            { }

            msg = host.GetFormattedString("MsgMicrosoftWordLanguageNotInstalled", new string[] { sLanguage });
            host.ShowMessage(msg, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Clears the cache first, then does COM cleanup only when Word was actually started.
        /// </summary>
        private void Release()
        {
            object[] args = new object[1];

            if (languageNames != null)
            {
                languageNames.Clear();
                languageNames = null;
            }

            if (wordApplication != null)
            {
                try
                {
                    if (document != null)
                    {
                        // Close document
                        args[0] = 0; // wdDoNotSaveChanges
                        // Closing without saving keeps Word from prompting about the scratch
                        // document before Quit.
                        documentType.InvokeMember("Close", BindingFlags.InvokeMethod, null, document, args, CultureInfo.InvariantCulture);
                    }

                    // Quit MS Word
                    wordType.InvokeMember("Quit", BindingFlags.InvokeMethod, null, wordApplication, null, CultureInfo.InvariantCulture);
                }
                catch (Exception ex)
                {
                    // A failure in Close or Quit is reported, but the finally block still releases
                    // every reference.
                    host.HandleException(ex, "");
                }
                finally
                {
                    //http://support.microsoft.com/kb/317109
                    if (spellingErrors != null)
                    {
                        Marshal.ReleaseComObject(spellingErrors);
                        spellingErrors = null;
                    }

                    if (content != null)
                    {
                        Marshal.ReleaseComObject(content);
                        content = null;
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

                    if (wordApplication != null)
                    {
                        Marshal.ReleaseComObject(wordApplication);
                        wordApplication = null;
                    }
                }
            }
        }
    }
}
