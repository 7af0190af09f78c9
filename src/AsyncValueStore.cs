/*
 * Holds one reference in a volatile field, so readers on any thread see the latest write.
 */
namespace ValvoZa.Mind
{
    public class AsyncValueStore<T> where T : class
    {
        private volatile T value;
        public T Value { get { return this.value; } set { this.value = value; } }
    }
}
