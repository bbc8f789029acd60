using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Kernel
{
    /// <summary>
    /// Finds what kind of error an exception is, looking through its inner exceptions and those
    /// of aggregate exceptions.
    /// </summary>
    public static class ErrorService
    {
        /// <summary>
        /// The first exception of type T in the chain whose message holds one of the messages
        /// (any message when none are given); null when there is none.
        /// </summary>
        public static T AsException<T>(Exception exception, params string[] messages) where T : Exception
            => Flatten(exception).OfType<T>().FirstOrDefault(e => HasMessage(e, messages));

        /// <summary>
        /// Writes the error to the application log; true when it was handled.
        /// </summary>
        public static bool HandleError(Exception exception)
        {
            if (exception == null)
            {
                return false;
            }

            LogManager.LogError(exception);
            return true;
        }

        public static bool IsException<T>(Exception exception, params string[] messages) where T : Exception
            => AsException<T>(exception, messages) != null;

        /// <summary>
        /// True for a database error about reaching or opening the database.
        /// </summary>
        public static bool IsSqlConnectionTypeException(Exception exception)
            => IsSQLException(exception, "connect", "network", "timeout", "unable to open");

        public static bool IsSQLException(Exception exception, params string[] messages)
            => Flatten(exception).OfType<DbException>().Any(e => HasMessage(e, messages));

        public static bool IsSQLException(Exception exception, params int[] errorCodes)
            => Flatten(exception).OfType<DbException>().Any(e => errorCodes == null || errorCodes.Length == 0 || errorCodes.Contains(e.ErrorCode));

        private static IEnumerable<Exception> Flatten(Exception exception)
        {
            if (exception == null)
            {
                yield break;
            }

            yield return exception;

            var inner = exception is AggregateException aggregate ? aggregate.InnerExceptions : (IEnumerable<Exception>)new[] { exception.InnerException };

            foreach (var child in inner.Where(e => e != null).SelectMany(Flatten))
            {
                yield return child;
            }
        }

        private static bool HasMessage(Exception exception, string[] messages)
            => messages == null || messages.Length == 0 || messages.Any(m => exception.Message.Contains(m, StringComparison.OrdinalIgnoreCase));
    }
}
