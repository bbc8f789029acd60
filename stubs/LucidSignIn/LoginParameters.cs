// Stand-in for the browser sign-in to the Hub's sign-in service (Business.WebAuthentication): the parameters of a sign-in.
namespace Daldevel.RemoteDesktopManager.Business.WebAuthentication
{
    public class LoginParameters
    {
        /// <summary>
        /// The address of the sign-in service.
        /// </summary>
        public string Authority { get; set; }
    }
}
