/*
 * Converts a bound value into the object that is then serialized to JSON.
 */
namespace Cyvatra.Libraries.CSharp.DisplaySchema.Abstractions
{
    public interface IDisplayValueFormatter<T>
    {
        object Prepare(T value);
    }
}
