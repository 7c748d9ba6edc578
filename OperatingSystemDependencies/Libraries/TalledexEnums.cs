/*
 * Declares two internal enums, each with only No and Yes members.
 */
namespace OperatingSystemDependencies.Libraries
{
    enum IgnoreCase
    {
        No,
        Yes
    }

    enum ReturnExpressionIfDelimiterNotFound
    {
        No,
        Yes
    }
}
