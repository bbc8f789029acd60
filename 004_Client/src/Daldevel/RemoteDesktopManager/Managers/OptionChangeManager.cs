namespace Daldevel.RemoteDesktopManager.Managers
{
    using System.Collections.Generic;
    using System.Linq;
    using global::Client.Interfaces;

    /// <summary>
    /// Hands the change a settings page makes to the window it stands in, which tells its other
    /// pages. The window opened last is the one the pages belong to; a window counts only once it
    /// says it is ready.
    /// </summary>
    static class OptionChangeManager
    {
        private static readonly List<IOptionChangeDispatcher> Dispatchers = new List<IOptionChangeDispatcher>();

        internal static void RegisterDispatcher(IOptionChangeDispatcher dispatcher, bool isReady)
        {
            dispatcher.IsReady = isReady;
            Dispatchers.Remove(dispatcher);
            Dispatchers.Add(dispatcher);
        }

        internal static void SignalChanges(object sender, string optionName, object option)
        {
            var dispatcher = Dispatchers.LastOrDefault();
            if (dispatcher != null && dispatcher.IsReady)
            {
                dispatcher.DispatchSignal(sender, optionName, option);
            }
        }

        internal static void SignalDispatcherReady(IOptionChangeDispatcher dispatcher)
        {
            dispatcher.IsReady = true;
        }

        internal static void UnregisterDispatcher(IOptionChangeDispatcher dispatcher)
        {
            dispatcher.IsReady = false;
            Dispatchers.Remove(dispatcher);
        }
    }
}
