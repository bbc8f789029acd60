// Stand-in for the Keeper SDK (KeeperSecurity.Authentication.Async), written from the program's callers only; it signs in to the local KeeperCloud store.
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using KeeperSecurity.Configuration;

namespace KeeperSecurity.Authentication.Async
{
    /// <summary>
    /// Signs a user in to a Keeper account, asking the UI for each step the account is set up
    /// with: device approval, the password, the second factor and the data key. A step the UI
    /// gives up ends the sign-in with <see cref="OperationCanceledException"/>.
    /// </summary>
    public class Auth
    {
        private readonly IConfigurationStorage storage;

        public Auth(IAuthUI authUi, IConfigurationStorage storage)
        {
            this.AuthUi = authUi;
            this.storage = storage;
        }

        /// <summary>
        /// Sign in with the account's alternate (master) password instead of its password.
        /// </summary>
        public bool AlternatePassword { get; set; }

        public IAuthUI AuthUi { get; }

        public KeeperEndpoint Endpoint { get; } = new KeeperEndpoint();

        public bool IsAuthenticated { get; private set; }

        public string Username { get; private set; }

        internal string DeviceToken { get; private set; }

        /// <summary>
        /// Signs in with the user name; the passwords given are tried first, then the UI is asked.
        /// </summary>
        public Task Login(string username, params string[] passwords)
        {
            var cloud = KeeperCloud.Open(this.Endpoint.Server);
            var account = cloud.FindAccount(username) ?? throw new KeeperApiException("account_not_found", $"There is no Keeper account \"{username}\".");
            return this.SignIn(cloud, account.Username, passwords ?? new string[0], false);
        }

        /// <summary>
        /// Signs in through the single sign-on of the company with this domain.
        /// </summary>
        public Task LoginSso(string providerName)
        {
            var cloud = KeeperCloud.Open(this.Endpoint.Server);
            var account = cloud.FindAccountByDomain(providerName) ?? throw new KeeperApiException("sso_provider_not_found", $"No single sign-on is set up for \"{providerName}\".");
            return this.SignIn(cloud, account.Username, null, true);
        }

        /// <summary>
        /// Asks the UI for a step until it is done: the UI's answer true asks again if the step is
        /// still not done, false gives the sign-in up. A step done elsewhere (an approval given on
        /// another device) goes on at once, without waiting for the UI.
        /// </summary>
        private static async Task Ask(Func<CancellationToken, Task<bool>> ask, Func<bool> done)
        {
            while (!done())
            {
                var cancellation = new CancellationTokenSource();
                var asked = ask(cancellation.Token);
                while (!asked.IsCompleted && !done())
                {
                    await Task.WhenAny(asked, Task.Delay(250));
                }

                if (done())
                {
                    cancellation.Cancel();
                    return;
                }

                if (!await asked)
                {
                    throw new OperationCanceledException("The sign-in was cancelled.");
                }
            }
        }

        private async Task SignIn(KeeperCloud cloud, string username, string[] passwords, bool sso)
        {
            this.IsAuthenticated = false;
            this.Username = username;
            this.DeviceToken = this.storage.GetDeviceToken(this.Endpoint.Server);
            if (string.IsNullOrEmpty(this.DeviceToken))
            {
                // The device token is made here from 32 random bytes and kept in the storage for
                // this server, unlike the Keeper SDK, where the Keeper service issues the token
                // when the device registers.
                this.DeviceToken = Convert.ToBase64String(RandomNumberGenerator.GetBytes(32));
                this.storage.SetDeviceToken(this.Endpoint.Server, this.DeviceToken);
            }

            var token = this.DeviceToken;
            cloud.RegisterDevice(username, token, this.Endpoint.DeviceName);

            var channels = new IDeviceApprovalChannelInfo[] { new DeviceApprovalEmail(cloud, username, token), new DeviceApprovalPush(cloud, username, token) };
            if (cloud.HasTwoFactor(username))
            {
                channels = channels.Append(new DeviceApprovalTwoFactor(cloud, username, token)).ToArray();
            }

            await Ask(cancel => this.AuthUi.WaitForDeviceApproval(channels, cancel), () => cloud.IsDeviceApproved(username, token));

            var signedIn = false;
            if (sso)
            {
                var ssoUi = this.AuthUi as IAuthSsoUI ?? throw new KeeperApiException("sso_not_supported", "This client cannot sign in with single sign-on.");
                var action = new SsoTokenAction($"https://{this.Endpoint.Server}/api/rest/sso/saml/{Uri.EscapeDataString(cloud.FindAccount(username).EnterpriseDomain)}", value =>
                {
                    // The identity provider's sign-in stands as the account's password: its token is that password.
                    signedIn = cloud.VerifyPassword(username, value, false) ? true : throw new KeeperAuthFailed();
                });
                await Ask(cancel => ssoUi.WaitForSsoToken(action, cancel), () => signedIn);
            }
            else
            {
                signedIn = passwords.Any(password => cloud.VerifyPassword(username, password, this.AlternatePassword));
                var info = new PasswordInfo(username, value => signedIn = cloud.VerifyPassword(username, value, this.AlternatePassword) ? true : throw new KeeperAuthFailed());
                await Ask(cancel => this.AuthUi.WaitForUserPassword(info, cancel), () => signedIn);
            }

            if (cloud.RequiresTwoFactor(username, token))
            {
                var passed = false;
                var authenticator = new TwoFactorAuthenticator();
                authenticator.Check = code =>
                {
                    if (!cloud.VerifyTotp(username, code))
                    {
                        throw new KeeperApiException("invalid_totp", "The code is not valid.");
                    }

                    cloud.RememberTwoFactor(username, token, authenticator.Duration);
                    passed = true;
                };
                await Ask(cancel => this.AuthUi.WaitForTwoFactorCode(new ITwoFactorChannelInfo[] { authenticator }, cancel), () => passed);
            }

            if (!cloud.HasDataKey(username, token))
            {
                var ssoUi = this.AuthUi as IAuthSsoUI ?? throw new KeeperApiException("device_needs_data_key", "This device has not been given the account's data key.");
                var dataKeyChannels = new IDataKeyChannelInfo[] { new DataKeyRequest(cloud, username, token, DataKeyShareChannel.KeeperPush), new DataKeyRequest(cloud, username, token, DataKeyShareChannel.AdminApproval) };
                await Ask(cancel => ssoUi.WaitForDataKey(dataKeyChannels, cancel), () => cloud.HasDataKey(username, token));
            }

            this.storage.LastLogin = username;
            this.IsAuthenticated = true;
        }

        private class DeviceApprovalEmail : IDeviceApprovalPushInfo, IDeviceApprovalOtpInfo
        {
            private readonly KeeperCloud cloud;
            private readonly string token;
            private readonly string username;

            public DeviceApprovalEmail(KeeperCloud cloud, string username, string token)
            {
                this.cloud = cloud;
                this.username = username;
                this.token = token;
            }

            public DeviceApprovalChannel Channel => DeviceApprovalChannel.Email;

            public Task InvokeDeviceApprovalPushAction()
            {
                this.cloud.SendDeviceApprovalEmail(this.username, this.token);
                return Task.CompletedTask;
            }

            public Task InvokeDeviceApprovalOtpAction(string code)
                => this.cloud.ApproveDeviceWithCode(this.username, this.token, code, false) ? Task.CompletedTask : throw new KeeperApiException("invalid_code", "The code is not valid.");
        }

        private class DeviceApprovalPush : IDeviceApprovalPushInfo
        {
            private readonly KeeperCloud cloud;
            private readonly string token;
            private readonly string username;

            public DeviceApprovalPush(KeeperCloud cloud, string username, string token)
            {
                this.cloud = cloud;
                this.username = username;
                this.token = token;
            }

            public DeviceApprovalChannel Channel => DeviceApprovalChannel.KeeperPush;

            public Task InvokeDeviceApprovalPushAction()
            {
                this.cloud.RequestDeviceApproval(this.username, this.token);
                return Task.CompletedTask;
            }
        }

        /// <summary>
        /// Approves the device with a code of the account's authenticator; its push only tells the
        /// service the code is coming.
        /// </summary>
        private class DeviceApprovalTwoFactor : IDeviceApprovalPushInfo, IDeviceApprovalOtpInfo
        {
            private readonly KeeperCloud cloud;
            private readonly string token;
            private readonly string username;

            public DeviceApprovalTwoFactor(KeeperCloud cloud, string username, string token)
            {
                this.cloud = cloud;
                this.username = username;
                this.token = token;
            }

            public DeviceApprovalChannel Channel => DeviceApprovalChannel.TwoFactorAuth;

            public Task InvokeDeviceApprovalPushAction() => Task.CompletedTask;

            public Task InvokeDeviceApprovalOtpAction(string code)
                => this.cloud.ApproveDeviceWithCode(this.username, this.token, code, true) ? Task.CompletedTask : throw new KeeperApiException("invalid_totp", "The code is not valid.");
        }

        private class TwoFactorAuthenticator : ITwoFactorAppCodeInfo, ITwoFactorDurationInfo
        {
            public TwoFactorChannel Channel => TwoFactorChannel.Authenticator;

            public Action<string> Check { get; set; }

            public TwoFactorDuration Duration { get; set; }

            public Task InvokeTwoFactorCodeAction(string code)
            {
                this.Check(code);
                return Task.CompletedTask;
            }
        }

        private class DataKeyRequest : IDataKeyChannelInfo
        {
            private readonly KeeperCloud cloud;
            private readonly string token;
            private readonly string username;

            public DataKeyRequest(KeeperCloud cloud, string username, string token, DataKeyShareChannel channel)
            {
                this.cloud = cloud;
                this.username = username;
                this.token = token;
                this.Channel = channel;
            }

            public DataKeyShareChannel Channel { get; }

            public Task InvokeGetDataKeyAction()
            {
                this.cloud.RequestDataKey(this.username, this.token);
                return Task.CompletedTask;
            }
        }

        private class PasswordInfo : IPasswordInfo
        {
            private readonly Action<string> check;

            public PasswordInfo(string username, Action<string> check)
            {
                this.Username = username;
                this.check = check;
            }

            public string Username { get; }

            public Task InvokePasswordActionDelegate(string password)
            {
                this.check(password);
                return Task.CompletedTask;
            }
        }

        private class SsoTokenAction : ISsoTokenActionInfo
        {
            private readonly Action<string> check;

            public SsoTokenAction(string url, Action<string> check)
            {
                this.SsoLoginUrl = url;
                this.check = check;
            }

            public string SsoLoginUrl { get; }

            public Task InvokeSsoTokenAction(string token)
            {
                this.check(token);
                return Task.CompletedTask;
            }
        }
    }
}
