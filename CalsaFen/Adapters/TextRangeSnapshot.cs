/*
 * Copies the text between a DTE range's start and end points once, when constructed, and serves it
 * as Text, with PrefixText always empty, so later edits to the document do not change it.
 */
using EnvDTE;
using CalsaFen.ObjectModel;

namespace CalsaFen.Adapters
{
    /// <summary>
    /// Snapshot of the text of a DTE text range.
    /// </summary>
    class TextRangeSnapshot : FindMatch
    {
        #region Fields

        private readonly string _text;
        
        #endregion
        
        #region Constructor

        public TextRangeSnapshot(PackageHost dteWRapper, TextRange dteRange)
        {
            _text = dteRange.StartPoint.GetText(dteRange.EndPoint);
        }

        #endregion

        #region FindMatch Members

        public string PrefixText
        {
            get { return string.Empty; }
        }

        public string Text
        {
            get { return _text; }
        }
        
        #endregion
    }
}
