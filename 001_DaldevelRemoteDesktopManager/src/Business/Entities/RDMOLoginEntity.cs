using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    /// <summary>
    /// What the online account service answers to a sign-in, with the messages it has for the user.
    /// </summary>
    [Serializable]
    public class RDMOLoginEntity
    {
        public string[] Messages { get; set; }
    }
}
