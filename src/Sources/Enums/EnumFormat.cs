/*
 * Selects how an enum value is rendered: as a number, a name, or attribute text.
 */
namespace Cyvatra.Libraries.CSharp.DisplaySchema.Enums
{
    public enum EnumFormat
    {
        Value,
        Name,
        Description,
        EnumMember
    }
}
