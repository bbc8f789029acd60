/*
 * Checks that the VPN add-ons write their settings into an XML string and read them back. The user
 * name, domain, password and host are set starting from an empty string, and each Set call returns
 * the XML that the next call takes. Encrypted passwords come back only when the settings say
 * credentials are stored, and only under the add-on id they were encrypted with.
 */
namespace Client.Tests.AddOns
{
    using System.Security.Cryptography;
    using RemoteDesktopManager.AddOn;
    using Xunit;

    public class VpnAddOnTests
    {
        [Fact]
        public void CredentialsAndHostSetOnEmptySettingsReadBackFromTheXml()
        {
            // These three add-ons share the base type, so one round trip runs over each of them,
            // and the loop fails on the first add-on that loses a value.
            BaseVPNAddOnOptional[] addOns = { new CiscoAnyConnectVPNAddOn(), new GenericVPNAddOn(), new SonicWallNetExtenderAddOn() };
            foreach (var addOn in addOns)
            {
                // Starting from an empty string checks that each add-on builds its XML from
                // nothing, not only by editing existing settings.
                var xml = addOn.SetUserName(string.Empty, "bob");
                xml = addOn.SetDomain(xml, "corp");
                xml = addOn.SetPassword(xml, "s3cret");
                xml = addOn.SetHost(xml, "vpn.example.com");

                Assert.Equal("bob", addOn.GetUserName(xml));
                Assert.Equal("corp", addOn.GetDomain(xml));
                Assert.Equal("s3cret", addOn.GetPassword(xml));
                // The SonicWall add-on reads no host back from this XML, so its expected host is
                // null while the others must return the host that was set.
                Assert.Equal(addOn is SonicWallNetExtenderAddOn ? null : "vpn.example.com", addOn.GetHost(xml));
            }

            // FortiClient settings are built from the configuration object and only read through
            // the add-on.
            var forti = new FortiClientConfiguration { UserName = "bob", Password = "s3cret" }.ToXml();
            Assert.Equal("bob", new FortiClientAddOn().GetUserName(forti));
            Assert.Equal("s3cret", new FortiClientAddOn().GetPassword(forti));
            // XML that cannot be parsed gives an empty user name rather than an exception.
            Assert.Equal(string.Empty, new SonicWallNetExtenderAddOn().GetUserName("<unreadable"));
        }

        [Fact]
        public void EncryptedPasswordsAreReadOnlyWhenStoredAndOnlyWithTheirAddOnId()
        {
            var sonicWall = new SonicWallNetExtenderAddOn().SetPassword(string.Empty, "s3cret");
            Assert.DoesNotContain("s3cret", sonicWall);

            var sophos = new SophosVPNAddOn();
            var xml = sophos.SetPassword(sophos.SetUserName(string.Empty, "bob"), "s3cret");
            Assert.DoesNotContain("s3cret", xml);
            // Credential storing is off in the XML written here, so the Sophos add-on returns no
            // password even though one was set.
            Assert.Null(sophos.GetPassword(xml));
            var configuration = SophosVPNConfiguration.FromXml(xml);
            // Turning storing on in the parsed configuration and writing it back makes both values
            // readable.
            configuration.AuthStoreCredentials = true;
            Assert.Equal("bob", sophos.GetUserName(configuration.ToXml()));
            Assert.Equal("s3cret", sophos.GetPassword(configuration.ToXml()));

            // The password is encrypted under the OpenVPN add-on id, so decrypting it under the
            // Sophos id must throw a CryptographicException, as the last assert checks.
            var encrypted = AddOnServices.Encrypt("s3cret", OpenVPNAddOn.ADDON_ID);
            var openVpn = new OpenVPNConfiguration { Name = "vpn.example.com", AuthStoreCredentials = true, AuthUserName = "bob", AuthPasswordEncrypted = encrypted }.ToXml();
            // The configuration's Name is what GetHost returns for OpenVPN.
            Assert.Equal("vpn.example.com", new OpenVPNAddOn().GetHost(openVpn));
            Assert.Equal("bob", new OpenVPNAddOn().GetUserName(openVpn));
            Assert.Equal("s3cret", new OpenVPNAddOn().GetPassword(openVpn));
            Assert.ThrowsAny<CryptographicException>(() => AddOnServices.Decrypt(encrypted, SophosVPNAddOn.ADDON_ID));
        }
    }
}
