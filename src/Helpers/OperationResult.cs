/*
 * Two result envelopes built only through their static Create methods. Their setters are
 * protected, so outside code reads the values but cannot change them. Success defaults to true and
 * ErrorLogPath defaults to an empty string.
 */
using System.Collections.Generic;

namespace Helpers
{
    public class OperationListResult<T>
    {
        public bool Success { get; protected set; }
        public string ErrorLogPath { get; protected set; }
        public IList<T> Items { get; protected set; }

        public static OperationListResult<T> Create(IList<T> items, bool success = true, string errorLogPath = "")
        {
            return new OperationListResult<T>
            {
                Items = items,
                Success = success,
                ErrorLogPath = errorLogPath
            };
        }
    }

    public class OperationResult<T>
    {
        public bool Success { get; protected set; }
        public T Data { get; protected set; }

        public static OperationResult<T> Create(T data, bool success = true)
        {
            return new OperationResult<T>
            {
                Data = data,
                Success = success
            };
        }
    }
}
