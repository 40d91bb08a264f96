namespace Allabex.Core.Utils
{
    using System;
    using System.Collections.Generic;

    public static class ExceptionExtensions
    {
        /// <summary>
        /// The exception's message, then those of its inner exceptions, one a line.
        /// </summary>
        public static string GetExceptionMessage(this Exception exception)
        {
            var messages = new List<string>();
            for (var e = exception; e != null; e = e.InnerException)
            {
                messages.Add(e.Message);
            }

            return String.Join(Environment.NewLine, messages);
        }
    }
}
