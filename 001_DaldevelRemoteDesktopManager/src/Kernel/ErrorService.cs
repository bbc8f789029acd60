using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;

namespace Daldevel.RemoteDesktopManager.Kernel
{
    /// <summary>
    /// Sorts exceptions, searching the whole chain of inner and aggregated exceptions.
    /// </summary>
    public static class ErrorService
    {
        /// <summary>
        /// The first exception of the chain that is a <typeparamref name="T"/> and, when messages
        /// are given, holds one of them; null when none is.
        /// </summary>
        public static T AsException<T>(Exception exception, params string[] messages) where T : Exception
            => Chain(exception).OfType<T>().FirstOrDefault(e => HasMessage(e, messages));

        /// <summary>
        /// Logs the error; true when the program can go on.
        /// </summary>
        public static bool HandleError(Exception exception)
        {
            if (exception == null)
            {
                return true;
            }

            LogService.LogError(exception);
            return !(exception is OutOfMemoryException || exception is StackOverflowException);
        }

        public static bool IsException<T>(Exception exception, params string[] messages) where T : Exception
            => AsException<T>(exception, messages) != null;

        /// <summary>
        /// True when the chain holds a database error, as when a database cannot be reached.
        /// </summary>
        public static bool IsSqlConnectionTypeException(Exception exception)
            => Chain(exception).Any(e => e is DbException);

        public static bool IsSQLException(Exception exception, params string[] messages)
            => Chain(exception).OfType<DbException>().Any(e => HasMessage(e, messages));

        public static bool IsSQLException(Exception exception, params int[] errorCodes)
            => Chain(exception).OfType<DbException>().Any(e => errorCodes == null || errorCodes.Length == 0 || errorCodes.Contains(e.ErrorCode));

        private static IEnumerable<Exception> Chain(Exception exception)
        {
            if (exception == null)
            {
                yield break;
            }

            yield return exception;
            var inner = exception is AggregateException aggregate ? aggregate.InnerExceptions : (IEnumerable<Exception>)new[] { exception.InnerException };
            foreach (var child in inner.Where(e => e != null).SelectMany(Chain))
            {
                yield return child;
            }
        }

        private static bool HasMessage(Exception exception, string[] messages)
            => messages == null || messages.Length == 0 || messages.Any(m => exception.Message.Contains(m, StringComparison.OrdinalIgnoreCase));
    }
}
