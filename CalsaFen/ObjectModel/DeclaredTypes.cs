namespace CalsaFen.ObjectModel
{
    // Types that the object model's declarations name; no code of the add-in reads their members.

    public enum ValidationKind
    {
        /// <summary>
        /// With zero as their only member, every default value of these enums is None.
        /// </summary>
        None = 0
    }

    public enum QueryKind
    {
        None = 0
    }

    public enum FeatureKind
    {
        None = 0
    }

    public enum CodeKind
    {
        None = 0
    }

    public enum CodeSection
    {
        None = 0
    }

    public class ResultGroup
    {
    }

    public class ExtensionContext
    {
    }

    public interface IFileItem
    {
    }
}
