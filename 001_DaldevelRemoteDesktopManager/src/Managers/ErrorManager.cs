/*
 * Static facade over ErrorService for classifying and wrapping exceptions. Each method forwards
 * the exception and its filters unchanged and returns the service's answer.
 */
using Daldevel.RemoteDesktopManager.Kernel;
using System;

namespace Daldevel.RemoteDesktopManager.Managers
{
    static class ErrorManager
    {
        internal static T AsException<T>(Exception exception, params string[] messages) where T : Exception
            => ErrorService.AsException<T>(exception, messages);

        internal static bool HandleError(Exception exception)
            => ErrorService.HandleError(exception);

        internal static bool IsException<T>(Exception exception, params string[] messages) where T : Exception
            => ErrorService.IsException<T>(exception, messages);

        internal static bool IsSqlConnectionTypeException(Exception exception)
            => ErrorService.IsSqlConnectionTypeException(exception);

        /// <summary>
        /// messages here and errorCodes in the next overload are params arrays, so callers list
        /// values inline. Which overload runs depends on whether those values are strings or ints.
        /// </summary>
        internal static bool IsSQLException(Exception exception, params string[] messages)
            => ErrorService.IsSQLException(exception, messages);

        internal static bool IsSQLException(Exception exception, params int[] errorCodes)
            => ErrorService.IsSQLException(exception, errorCodes);
    }
}
