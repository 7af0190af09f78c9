/*
 * A boolean that can be read and changed safely from several threads. It is stored as an int of 0
 * or 1 so that Interlocked can swap it, and plain reads and writes go through a volatile field.
 */
using System.Threading;

namespace ValvoZa.Mind
{
    [System.Serializable]
    public class AtomicBoolean
    {
        private volatile int value;

        public AtomicBoolean() { }

        public AtomicBoolean(bool value) { this.value = value ? 1 : 0; }

        public bool Value { get { return this.value != 0; } set { this.value = value ? 1 : 0; } }

        public bool CompareAndSet(bool expectedValue, bool newValue)
        {
            // Returns true only when the old value equalled expectedValue, that is, when newValue
            // was actually stored.
            return Interlocked.CompareExchange(ref this.value, newValue ? 1 : 0, expectedValue ? 1 : 0) != 0 == expectedValue;
        }

        public bool GetAndSet(bool newValue)
        {
            return Interlocked.Exchange(ref this.value, newValue ? 1 : 0) != 0;
        }

        public void Set(bool newValue)
        {
            this.value = newValue ? 1 : 0;
        }

        public override string ToString()
        {
            // Prints the stored 0 or 1, not True or False.
            return this.value.ToString();
        }
    }
}
