/*
 * Holds one value of type T that can be read and replaced through Value.
 */
namespace LORRAVIA
{
    public class SingleItemBuffer<T>
    {
        public T Value { get; set; }
    };
}
