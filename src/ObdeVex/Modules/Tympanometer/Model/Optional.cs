/*
 * Represents a value that may or may not be there, through two nested subclasses: Absent holds
 * nothing and Present holds one item. Callers build instances with absent() or Of, then check
 * IsPresent, take Value, fall back with Or, or map the item with Transform.
 */
using System;

namespace ObdeVex.Modules.Tympanometer.Model
{
    public abstract class Optional<T>
    {
        protected Optional()
        {
        }
        public static Optional<T> absent()
        {
            return new Absent();
        }
        public static Optional<T> Of(T item)
        {
            return new Present(item);
        }
        /// <summary>
        /// Returns the fallback only when absent; a present item wins even if it is null.
        /// </summary>
        public abstract T Or(T value);
        public abstract bool IsPresent();
        public abstract Optional<V> Transform<V>(Func<T, V> func);
        public abstract T Value
        {
            get;
        }

        public class Absent : Optional<T>
        {
            public override T Or(T value)
            {
                return value;
            }
            public override bool IsPresent()
            {
                return false;
            }
            /// <summary>
            /// Never calls func and yields an empty Optional of the new type.
            /// </summary>
            public override Optional<V> Transform<V>(Func<T, V> func)
            {
                return Optional<V>.absent();
            }
            /// <summary>
            /// Throws on every read, so callers must check IsPresent or use Or first.
            /// </summary>
            public override T Value
            {
                get
                {
                    throw new NotImplementedException();
                }
            }
        }
        public class Present : Optional<T>
        {
            private T item;

            public Present(T value)
            {
                item = value;
            }
            public override T Or(T value)
            {
                return item;
            }
            public override bool IsPresent()
            {
                return true;
            }
            /// <summary>
            /// Wraps whatever func returns, null included, in a new Present.
            /// </summary>
            public override Optional<V> Transform<V>(Func<T, V> func)
            {
                return Optional<V>.Of(func(Value));
            }

            public override T Value
            {
                get
                {
                    return item;
                }
            }
        }
    }
}
