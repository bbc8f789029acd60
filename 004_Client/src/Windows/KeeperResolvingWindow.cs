/*
 * Shows a modal dialog that signs in to a Keeper vault on a background task and closes itself when
 * the attempt ends. On construction, LoadSettings builds the SDK configuration storage, protected
 * by an AES protector keyed from encryptionKey and registered under protectionName. It then
 * creates an Auth object that uses the nested KeeperAuthUI as its prompt handler, labels the
 * endpoint with a device description, and blocks on KeeperManager.LoadVaultData. The outcome is
 * published through Vault (response Ok) or Exception (response None) for the caller to read. While
 * the login runs, the SDK calls KeeperAuthUI, which shows dialogs through Kernel.UIService and
 * writes progress flags and tasks to static KeeperManager members.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Client.Helpers;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Services;
using KeeperSecurity.Authentication;
using KeeperSecurity.Authentication.Async;
using KeeperSecurity.Configuration;
using KeeperSecurity.Vault;
using Gtk;
using Kernel = Daldevel.RemoteDesktopManager.Kernel;

namespace Client.Windows
{
    public class KeeperResolvingWindow : BaseModalDialog
    {
        private readonly Connection connection;
        /// <summary>
        /// Its ASCII bytes become the key of the AES protector used to decrypt the stored Keeper
        /// configuration.
        /// </summary>
        private readonly string encryptionKey;
        private readonly KeeperLoginType loginType;
        private readonly string password;
        /// <summary>
        /// Used both as the registration name of the protector and as the storage's
        /// SecurityAlgorithm, so the storage looks up that exact protector.
        /// </summary>
        private readonly string protectionName;
        private readonly string username;
        /// <summary>
        /// Passed straight to Auth.AlternatePassword for the login attempt.
        /// </summary>
        private readonly bool useAlternatePassword;

        /// <summary>
        /// Created on the background task inside LoadSettings, not in the constructor.
        /// </summary>
        private KeeperAuthUI authUI;
        /// <summary>
        /// Created fresh for each LoadSettings call; its token is checked once, after the vault
        /// load returns.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource;

        /// <summary>
        /// Creates a new builder so the private constructor can hand the builder's root widget to
        /// the base dialog before anything else runs.
        /// </summary>
        public KeeperResolvingWindow(KeeperLoginType loginType,
                                     string          protectionName,
                                     string          encryptionKey,
                                     string          username,
                                     string          password,
                                     bool            useAlternatePassword,
                                     Connection      connection) : this(loginType,
                                                                        protectionName,
                                                                        encryptionKey,
                                                                        username,
                                                                        password,
                                                                        useAlternatePassword,
                                                                        connection,
                                                                        BuilderHelper.CreateBuilder())
        {
        }

        private KeeperResolvingWindow(KeeperLoginType loginType,
                                      string          protectionName,
                                      string          encryptionKey,
                                      string          username,
                                      string          password,
                                      bool            useAlternatePassword,
                                      Connection      connection,
                                      Builder         builder) : base(builder.GetRawOwnedObject("MainWidget"))
        {
            // Binds builder widgets and signal handlers to this instance, which must happen before
            // Translate walks the widgets.
            builder.Autoconnect(this);

            BuilderHelper.Translate(this);

            this.loginType = loginType;
            this.protectionName = protectionName;
            this.encryptionKey = encryptionKey;
            this.username = username;
            this.password = password;
            this.useAlternatePassword = useAlternatePassword;
            this.connection = connection;

            // Starts the login as soon as the dialog is built, so the background work may finish
            // before the dialog is even shown.
            LoadSettings();
        }

        /// <summary>
        /// Set only when the background login throws; Vault stays null in that case.
        /// </summary>
        public Exception Exception { get; private set; }

        /// <summary>
        /// Set only on success, just before the Ok response is sent.
        /// </summary>
        public VaultOnline Vault { get; private set; }

        private void LoadSettings()
        {
            cancellationTokenSource = new CancellationTokenSource();

            CancellationToken cancellationToken = cancellationTokenSource.Token;

            // The task is not awaited; every failure is caught inside and reported through
            // Exception and the None response.
            Task.Run(() =>
            {
                try
                {
                    KeeperJsonConfigurationLoader jsonLoader = new KeeperJsonConfigurationLoader();
                    ConfigurationProtectionFactory protectionFactory = new ConfigurationProtectionFactory();

                    // Encoding.ASCII replaces any non-ASCII character of the key with '?', so such
                    // keys produce different key bytes than their UTF-8 form.
                    KeeperEncryptionAesV2Protector protector = new KeeperEncryptionAesV2Protector(Encoding.ASCII.GetBytes(encryptionKey));
                    protectionFactory.RegisterProtection(protectionName, protector);

                    // SkipSecurity is false so that configuration reads and writes pass through
                    // the registered protector.
                    JsonConfigurationStorage storage = new JsonConfigurationStorage(new JsonConfigurationCache(jsonLoader)
                    {
                        SkipSecurity = false,
                        ConfigurationProtection = protectionFactory,
                        SecurityAlgorithm = protectionName
                    });
                    authUI = new KeeperAuthUI();
                    // The SDK calls back into authUI for device approval, two-factor, SSO, data
                    // key and password steps during LoadVaultData.
                    Auth auth = new Auth(authUI, storage)
                    {
                        AlternatePassword = useAlternatePassword,
                    };
                    
                    auth.Endpoint.DeviceName = GetDeviceInfo(connection);
                    
                    // Result blocks this background thread until the whole login finishes; a
                    // failed task throws an AggregateException here, which the catch below stores
                    // in Exception.
                    VaultOnline result = KeeperManager.LoadVaultData(auth, loginType, username, password).Result;

                    // A cancelled load discards the vault and sends no response.
                    if (cancellationToken.IsCancellationRequested)
                    {
                        return;
                    }

                    Vault = result;

                    // The response is marshalled through ThreadManager because Respond is a GTK
                    // call made from this background task.
                    ThreadManager.Invoke(() =>
                    {
                        Respond(ResponseType.Ok);
                    }, false);
                }
                catch (Exception e)
                {
                    Exception = e;

                    ThreadManager.Invoke(() =>
                    {
                        // None tells the caller the login failed; the cause is in Exception.
                        Respond(ResponseType.None);
                    }, false);
                }
            });
        }

        /// <summary>
        /// Builds the device label sent to Keeper from host name, first IPv4 address, current data
        /// source user and connection name, skipping any part that is empty or null.
        /// </summary>
        private static string GetDeviceInfo(Connection connection)
        {
            StringBuilder result = new StringBuilder();

            string hostName = System.Net.Dns.GetHostName();

            if (!string.IsNullOrEmpty(hostName))
            {
                result.Append(hostName);
                // Only the first InterNetwork address is used, so an IPv6-only host gets no
                // address part; if name resolution throws, the exception reaches the catch in
                // LoadSettings and the dialog responds None.
                string ipAddress = System.Net.Dns.GetHostAddresses(hostName)
                    ?.FirstOrDefault(x => x.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)?.ToString();
                if (!string.IsNullOrEmpty(ipAddress))
                {
                    result.Append($"({ipAddress})");
                }
            }

            // When the host name is empty, the result starts with ", User: ..." because the
            // separators are added unconditionally.
            string userName = EngineCurrencyManager.DataSourceEngine.User?.Display;
            if (!string.IsNullOrEmpty(userName))
            {
                result.Append($", User: {userName}");
            }

            if (connection != null)
            {
                result.Append($", RDM entry: {connection.NameFull}");
            }

            return result.ToString();
        }

        /// <summary>
        /// Implements the SDK callback interfaces; each Wait method starts a task that loops over
        /// dialogs until it can return true to continue or false when the user cancels.
        /// </summary>
        public class KeeperAuthUI : IAuthUI, IAuthCallback, IAuthSsoUI, ISsoLogoutCallback
        {
            public void SsoLogoutUrl(string url)
            {
            }

            /// <summary>
            /// Sets DeviceApprovalDone true and DataKeyReceived false before the loop starts; the
            /// task is stored in KeeperManager.DataKeyTask and is also the value returned.
            /// </summary>
            public Task<bool> WaitForDataKey(IDataKeyChannelInfo[] channels, CancellationToken token)
            {
                KeeperManager.DeviceApprovalDone = true;
                KeeperManager.DataKeyReceived = false;

                KeeperManager.DataKeyTask = Task.Run(async () =>
                    {
                        IDataKeyChannelInfo waitingChannel = null;

                        // The first pass shows the channel picker; once a channel's data key
                        // action succeeds, the next pass shows the waiting dialog instead.
                        while (true)
                        {
                            // Waiting dialog: Cancel yields false, and any other result yields
                            // true without rechecking the channel.
                            if (waitingChannel != null)
                            {
                                (DialogResult dialogResult, string value) = (DialogResult.Cancel, string.Empty);

                                // The tuple is read right after this call, so the code relies on
                                // Invoke having run the delegate before it returns.
                                ThreadManager.Invoke(() =>
                                {
                                    (dialogResult, value) = Kernel.UIService.ShowWaitingForKeeperCodeOrPush(true, false, waitingChannel, null,null);               
                                }, false);

                                if (dialogResult == DialogResult.Cancel)
                                {
                                    return false;
                                }

                                return true;
                            }

                            (DialogResult dialogResultDataKey, IDataKeyChannelInfo dataKeyChannelInfo) resultDataKey = (DialogResult.Cancel, null);

                            ThreadManager.Invoke(() =>
                            {
                                resultDataKey = Kernel.UIService.ShowWaitingForKeeperDataKeyChannelInfo(channels);
                            }, false);

                            // Anything other than OK from the picker ends the step with false.
                            if (resultDataKey.dialogResultDataKey != DialogResult.OK)
                            {
                                return false;
                            }

                            try
                            {
                                // If the data key request throws, the error is only logged,
                                // waitingChannel stays null, and the picker is shown again.
                                await resultDataKey.dataKeyChannelInfo.InvokeGetDataKeyAction();
                                waitingChannel = resultDataKey.dataKeyChannelInfo;
                            }
                            catch (Exception ex)
                            {
                                LogManager.LogDebugErrorWithoutErrorHandling(ex);
                            }
                        }
                    }
                );

                return KeeperManager.DataKeyTask;
            }

            /// <summary>
            /// Clears all three KeeperManager progress flags, because device approval comes before
            /// the two-factor and data key steps.
            /// </summary>
            public Task<bool> WaitForDeviceApproval(IDeviceApprovalChannelInfo[] channels, CancellationToken token)
            {
                KeeperManager.DeviceApprovalDone = false;
                KeeperManager.TwoFactorDone = false;
                KeeperManager.DataKeyReceived = false;

                KeeperManager.DeviceApprovalTask = Task.Run(async () =>
                    {
                        IDeviceApprovalChannelInfo waitingChannel = null;

                        bool invalidCode = false;
                        
                        while (true)
                        {
                            // Waiting dialog: Cancel gives false, Retry gives true, and OK on an
                            // OTP channel submits the typed value.
                            if (waitingChannel != null)
                            {
                                (DialogResult dialogResult, string value) = (DialogResult.Cancel, string.Empty);

                                ThreadManager.Invoke(() =>
                                {
                                    (dialogResult, value) = Kernel.UIService.ShowWaitingForKeeperCodeOrPush(false, invalidCode, null, waitingChannel,null);                    
                                }, false);

                                if (dialogResult == DialogResult.Cancel)
                                {
                                    return false;
                                }
                                
                                if (dialogResult == DialogResult.Retry)
                                {
                                    return true;
                                }

                                if (dialogResult == DialogResult.OK)
                                {
                                    if (waitingChannel is IDeviceApprovalOtpInfo otpInfo)
                                    {
                                        try
                                        {
                                            // A KeeperApiException means the OTP was rejected, so
                                            // invalidCode is set and the same waiting dialog
                                            // reappears with the error shown; any other exception
                                            // is logged and the step returns true.
                                            await otpInfo.InvokeDeviceApprovalOtpAction(value);  
                                        }
                                        catch (KeeperApiException)
                                        {
                                            invalidCode = true;

                                            continue;
                                        }
                                        catch (Exception ex)
                                        {
                                            LogManager.LogDebugErrorWithoutErrorHandling(ex);
                                        }
                                    }
                                }

                                return true;
                            }

                            (DialogResult dialogResultDeviceApproval, IDeviceApprovalChannelInfo deviceApprovalChannelInfo) resultDataKey = (DialogResult.Cancel, null);

                            ThreadManager.Invoke(() =>
                            {
                                resultDataKey = Kernel.UIService.ShowWaitingForKeeperDeviceApprovalChannelInfo(channels);
                            }, false);

                            // Only Cancel ends the step here; any other result goes on to channel
                            // handling.
                            if (resultDataKey.dialogResultDeviceApproval == DialogResult.Cancel)
                            {
                                return false;
                            }

                            // Only a push channel becomes waitingChannel; for any other channel,
                            // waitingChannel stays null and the picker is shown again.
                            if (resultDataKey.deviceApprovalChannelInfo is IDeviceApprovalPushInfo pushInfo)
                            {
                                try
                                {
                                    await pushInfo.InvokeDeviceApprovalPushAction();
                                    waitingChannel = resultDataKey.deviceApprovalChannelInfo;
                                }
                                catch (Exception ex)
                                {
                                    LogManager.LogDebugErrorWithoutErrorHandling(ex);
                                    // A failed push request leaves the loop, and the step then
                                    // reports true at the end.
                                    break;
                                }
                            }
                        }

                        return true;
                    }
                );

                return KeeperManager.DeviceApprovalTask;
            }

            /// <summary>
            /// Sets DeviceApprovalDone before prompting; the calling thread is blocked by Join
            /// until the SSO dialog closes.
            /// </summary>
            public Task<bool> WaitForSsoToken(ISsoTokenActionInfo actionInfo, CancellationToken token)
            {
                KeeperManager.DeviceApprovalDone = true;
                string ssoToken = null;
                
                // The SSO dialog is shown from a dedicated thread, and this method blocks
                // until that dialog closes. Only after that is the token handed to the SDK.
                Thread t = new Thread(() =>
                {
                    (DialogResult dialogResult, string token) resultSSOLogin = (DialogResult.Cancel, null);
                    
                    ThreadManager.Invoke(() =>
                    {
                        resultSSOLogin = Kernel.UIService.ShowKeeperSSOLogin(actionInfo.SsoLoginUrl);
                    }, false);

                    // A non-OK result leaves ssoToken null, which makes the returned task yield
                    // false.
                    if (resultSSOLogin.dialogResult != DialogResult.OK)
                    {
                        return;
                    }

                    ssoToken = resultSSOLogin.token;
                }){Name = "KeeperLogin"};
            
                t.Start();
                t.Join();

                // Submits the token asynchronously; an error while submitting is logged, and the
                // task still yields true.
                return Task.Run(async () =>
                {
                    if (ssoToken == null)
                    {
                        return false;
                    }

                    try
                    {
                        await actionInfo.InvokeSsoTokenAction(ssoToken);
                    }
                    catch (Exception ex)
                    {
                        LogManager.LogDebugErrorWithoutErrorHandling(ex);
                    }

                    return true;
                });
            }

            /// <summary>
            /// Marks device approval done and two-factor pending; the task is kept in
            /// KeeperManager.TwoFactorTask and also returned.
            /// </summary>
            public Task<bool> WaitForTwoFactorCode(ITwoFactorChannelInfo[] channels, CancellationToken token)
            {
                KeeperManager.DeviceApprovalDone = true;
                KeeperManager.TwoFactorDone = false;

                KeeperManager.TwoFactorTask = Task.Run(async () =>
                    {
                        ITwoFactorChannelInfo waitingChannel = null;

                        bool invalidCode = false;

                        while (true)
                        {
                            if (waitingChannel != null)
                            {
                                // After a successful push on a channel without app-code entry,
                                // nothing more is asked and the step returns true.
                                if (!(waitingChannel is ITwoFactorAppCodeInfo appCodeInfo))
                                {
                                    return true;
                                }

                                (DialogResult dialogResult, string value) = (DialogResult.Cancel, string.Empty);

                                ThreadManager.Invoke(() =>
                                {
                                    (dialogResult, value) = Kernel.UIService.ShowWaitingForKeeperCodeOrPush(false, invalidCode, null,null, waitingChannel);                    
                                }, false);

                                if (dialogResult == DialogResult.Cancel)
                                {
                                    return false;
                                }
                                
                                if (dialogResult == DialogResult.Retry)
                                {
                                    return true;
                                }

                                try
                                {
                                    // A KeeperApiException marks the code invalid and reshows the
                                    // waiting dialog; other errors are logged and the step returns
                                    // true.
                                    await appCodeInfo.InvokeTwoFactorCodeAction(value);
                                }
                                catch (KeeperApiException)
                                {
                                    invalidCode = true;
                                    
                                    continue;
                                }
                                catch (Exception ex)
                                {
                                    LogManager.LogDebugErrorWithoutErrorHandling(ex);
                                }

                                return true;
                            }

                            IKeeperTwoFactorResult resultTwoFactor = null;

                            ThreadManager.Invoke(() =>
                            {
                                // The picker receives invalidCode, so a code rejected on an
                                // earlier pass is flagged to the user.
                                resultTwoFactor = Kernel.UIService.ShowWaitingForKeeperTwoFactor(invalidCode, channels);
                            }, false);

                            if (resultTwoFactor.DialogResult == DialogResult.Cancel)
                            {
                                return false;
                            }

                            ITwoFactorChannelInfo channelInfo = resultTwoFactor.ChannelInfo;

                            // The chosen duration is copied onto the channel before any push or
                            // code action, so it goes with that request.
                            if (channelInfo is ITwoFactorDurationInfo durationInfo)
                            {
                                durationInfo.Duration = resultTwoFactor.Duration;
                            }

                            // Retry is the push path: a non-push channel returns true at once;
                            // otherwise the chosen push action is sent and the loop moves to the
                            // waiting branch.
                            if (resultTwoFactor.DialogResult == DialogResult.Retry)
                            {
                                if (!(channelInfo is ITwoFactorPushInfo pushInfo))
                                {
                                    return true;
                                }

                                try
                                {
                                    await pushInfo.InvokeTwoFactorPushAction(resultTwoFactor.PushAction);
                                    waitingChannel = channelInfo;
                                }
                                catch (Exception ex)
                                {
                                    // On a failed push, waitingChannel stays unset, so the loop
                                    // shows the picker again.
                                    LogManager.LogDebugErrorWithoutErrorHandling(ex);
                                }

                                continue;
                            }

                            // An empty code on OK reshows the picker without contacting the
                            // server.
                            if (string.IsNullOrEmpty(resultTwoFactor.Code))
                            {
                                continue;
                            }

                            // Example: a rejected code sets invalidCode and loops back to the
                            // picker; an accepted code breaks out and the task yields true.
                            if (channelInfo is ITwoFactorAppCodeInfo twoFactorCodeInfo)
                            {
                                try
                                {
                                    await twoFactorCodeInfo.InvokeTwoFactorCodeAction(resultTwoFactor.Code);
                                }
                                catch (KeeperApiException)
                                {
                                    invalidCode = true;
                                    continue;
                                }
                                catch (Exception ex)
                                {
                                    LogManager.LogDebugErrorWithoutErrorHandling(ex);
                                }

                                break;
                            }
                        }

                        return true;
                    }
                );

                return KeeperManager.TwoFactorTask;
            }

            /// <summary>
            /// Sets all three progress flags to true, since a master password prompt means the
            /// earlier steps are past.
            /// </summary>
            public Task<bool> WaitForUserPassword(IPasswordInfo passwordInfo, CancellationToken token)
            {
                KeeperManager.DeviceApprovalDone = true;
                KeeperManager.TwoFactorDone = true;
                KeeperManager.DataKeyReceived = true;

                return Task.Run(async () =>
                    {
                        while (true)
                        {
                            string password = ThreadManager.InvokeAndReturn<string>(() =>
                            {
                                return Kernel.UIService.ShowLoginPassword(
                                    UIResources.gbKeeperPassword,
                                    ImageResources.CredentialKeeperLarge,
                                    null
                                );
                            }, false);

                            // An empty or null password is treated as cancel and yields false.
                            if (string.IsNullOrEmpty(password))
                            {
                                return false;
                            }

                            try
                            {
                                await passwordInfo.InvokePasswordActionDelegate(password);
                            }
                            catch (KeeperAuthFailed)
                            {
                                // KeeperAuthFailed means a wrong password, so the prompt is shown
                                // again; any other error is logged and the step still yields true.
                                continue;
                            }
                            catch (Exception ex)
                            {
                                LogManager.LogDebugErrorWithoutErrorHandling(ex);
                            }

                            break;
                        }

                        return true;
                    }
                );
            }
        }
    }
}
