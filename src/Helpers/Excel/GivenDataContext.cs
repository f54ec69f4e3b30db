/*
 * Holds one value and, on the first When call, starts a GivenData<T> for that value and returns
 * what its When gives back.
 */
using System;

namespace Helpers.Excel
{
    public class GivenDataContext<T>
    {
        private readonly T _value;
        internal GivenDataContext(T value)
        {
            _value = value;
        }

        public GivenData<T> When(Predicate<T> condition, Func<T, string> result)
        {
            GivenData<T> dt = new GivenData<T>(_value);

            return dt.When(condition, result);
        }
    }
}
