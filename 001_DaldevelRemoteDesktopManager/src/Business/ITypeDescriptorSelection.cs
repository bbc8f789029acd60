using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A picker of the type of an entry: the descriptors offered, the one chosen and the news of a
    /// change.
    /// </summary>
    public interface ITypeDescriptorSelection
    {
        bool AllowChangeType { get; set; }

        IConnectionTypeDescriptor CurrentTypeDescriptor { get; }

        Action<object, EventArgs> SelectedChanged { get; set; }

        ITypeDescriptor TypeDescriptor { get; set; }

        void LoadDescriptors(IConnectionTypeDescriptor[] descriptors);
    }
}
