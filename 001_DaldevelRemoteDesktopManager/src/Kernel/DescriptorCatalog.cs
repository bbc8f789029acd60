using System;
using System.Linq;

namespace Daldevel.RemoteDesktopManager.Kernel
{
    /// <summary>
    /// Finds the descriptors of the program: every concrete class of the program that derives from
    /// a descriptor base and can be made without arguments, one instance each, ordered by name.
    /// </summary>
    internal static class DescriptorCatalog
    {
        internal static T[] CreateAll<T>()
            where T : class
            => typeof(T).Assembly.GetTypes()
                .Where(type => typeof(T).IsAssignableFrom(type) && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
                .OrderBy(type => type.Name, StringComparer.Ordinal)
                .Select(type => (T)Activator.CreateInstance(type))
                .ToArray();
    }
}
