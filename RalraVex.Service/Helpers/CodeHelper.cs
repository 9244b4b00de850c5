/*
 * Extension methods that turn an exception or a possibly null object into text without throwing.
 */
using System;

namespace RalraVex.Service.Helpers
{
    public static class CodeHelper
    {
        public static string ToExceptionString(this Exception ex)
        {
            // The inner exception's message takes priority, and a null exception yields "Error".
            return ex?.InnerException?.Message ?? ex?.Message ?? "Error";
        }

        public static string ToSafeString(this object value)
        {
            return value == null ? "" : value.ToString();
        }
    }
}
