/*
 * Collects condition and message pairs for one value; Do runs each condition against the value and
 * returns the messages of all that match, formatted from the value. Validate returns a
 * GivenDataContext built from the value instead of a GivenData.
 */
using System.Collections.Generic;
using System.Linq;
using System;

namespace Helpers.Excel
{
    public class GivenData<T>
    {
        private readonly T _value;
        private readonly IDictionary<Predicate<T>, Func<T, string>> conditions = new Dictionary<Predicate<T>, Func<T, string>>();

        public GivenData(T _value)
        {
            this._value = _value;
        }

        public static GivenDataContext<T> Validate(T value)
        {
            return new GivenDataContext<T>(value);
        }

        public GivenData<T> When(Predicate<T> condition, Func<T, string> result)
        {
            // Conditions are dictionary keys, so passing the same delegate instance twice throws
            // ArgumentException.
            conditions.Add(condition, result);
            return this;
        }

        public IList<string> Do()
        {
            return conditions
                .Where(c => c.Key(_value))
                .Select(c => c.Value(_value))
                .ToList();
        }
    }
}
