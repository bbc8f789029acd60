using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Marks the entry editor page of the settings of a type: the editor shows the page for
    /// entries of each type named.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class EditorForTypeDescriptorAttribute : Attribute
    {
        public EditorForTypeDescriptorAttribute(Type typeDescriptor)
        {
            this.TypeDescriptor = typeDescriptor;
        }

        public Type TypeDescriptor { get; }
    }
}
