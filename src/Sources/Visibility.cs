/*
 * Always bindings are emitted on every build; OnDemand ones only when requested.
 */
namespace Cyvatra.Libraries.CSharp.DisplaySchema
{
    public enum Visibility
    {
        Always = 1,
        OnDemand,
    }
}
