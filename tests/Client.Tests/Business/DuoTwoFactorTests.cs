/*
 * Writes a local Duo store with two users, then checks data-source Duo validation against it. One
 * user is allowed and has a passcode device. The other user has status 2. Validation runs on a
 * worker thread, as in the program, while a handler queued on the GTK thread answers the passcode
 * prompt. The constructor runs before each fact, so every fact starts from the same store.
 */
namespace Client.Tests.Business
{
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using Daldevel.RemoteDesktopManager.Business;
    using Daldevel.RemoteDesktopManager.Business.DataSources;
    using Daldevel.RemoteDesktopManager.Kernel;
    using Daldevel.RemoteDesktopManager.Managers;
    using OtpNet;
    using Xunit;

    /// <summary>
    /// Duo as the second factor of a data source, against the local Duo application of
    /// stubs/Duo, with the passcode typed in the program's prompt.
    /// </summary>
    [Collection("Gtk")]
    public class DuoTwoFactorTests
    {
        /// <summary>
        /// Shared by the device entry in the store and the Totp computed in the test, so the test's
        /// code is the one the device would show.
        /// </summary>
        private const string Secret = "JBFHX9CSUMMI2IFV";

        public DuoTwoFactorTests(GtkProgram program)
        {
            // The folder name must match the DuoApiHostname that NewDataSource sets. The store's
            // integration and secret keys must match NewDataSource's defaults, so changing one
            // side means changing the other.
            var folder = Directory.CreateDirectory(Path.Combine(FileService.LocalApplicationDirectory, "LocalDuo", "api-test.duo.example")).FullName;
            // The $$ raw string keeps single braces as literal JSON and interpolates only
            // {{Secret}}.
            File.WriteAllText(Path.Combine(folder, "store.json"), $$"""
                {"IntegrationKey":"DIKEY","SecretKey":"secret","Users":[
                  {"Name":"jane","Status":0,"Devices":[{"Device":"DP1","DisplayName":"Jane's phone","Capabilities":["mobile_otp"],"Secret":"{{Secret}}"}]},
                  {"Name":"bob","Status":2}]}
                """);
        }

        [Fact]
        public void DataSourceSecondFactorPassesWithTheDevicePasscodeOnly()
        {
            // Computes the current time-step code from the same secret, so it is accepted while
            // the store's device is in that time window.
            Assert.True(Validate("jane", new Totp(Base32Encoding.ToBytes(Secret)).ComputeTotp()));
            Assert.False(Validate("jane", "000000"));
        }

        [Fact]
        public void DeniedUsersAndWrongKeysFailWithoutAPrompt()
        {
            // A null passcode registers no prompt handler, so a user with status 2 must be refused
            // before any prompt is shown.
            Assert.False(Validate("bob", null));
            // The keys differ from the store's secret, so validation must fail at the key check,
            // with no prompt handler queued.
            Assert.False(TwoFactorManager.ValidateDataSourceMode(new TwoFactorInfo { AuthenticationType = TwoFactorAuthenticationType.Duo }, NewDataSource("jane", "other-secret")));
        }

        private static SQLiteConnectionDataSource NewDataSource(string userName, string secretKey = "secret")
            => new SQLiteConnectionDataSource { DuoApiHostname = "api-test.duo.example", DuoIntegrationKey = "DIKEY", DuoSecretKey = secretKey, DuoUsername = userName };

        /// <summary>
        /// Checks from a worker thread, as the program does, typing the passcode when asked.
        /// </summary>
        private static bool Validate(string userName, string passcode)
        {
            // The prompt handler is queued only when a passcode is given; a null passcode means
            // the caller expects no prompt.
            if (passcode != null)
            {
                // The handler is registered on the GTK thread before validation starts, so it is
                // in place when the Duo dialog opens.
                ThreadManager.Invoke(() => Ui.WhenShown<Gtk.Dialog>(dialog =>
                {
                    Ui.Entries(dialog).Single().Text = passcode;
                    dialog.Respond(Gtk.ResponseType.Ok);
                }));
            }

            // Task.Run puts the check on a worker thread, as the program does, and Result blocks
            // the test until the check returns.
            return Task.Run(() => TwoFactorManager.ValidateDataSourceMode(new TwoFactorInfo { AuthenticationType = TwoFactorAuthenticationType.Duo }, NewDataSource(userName))).Result;
        }
    }
}
