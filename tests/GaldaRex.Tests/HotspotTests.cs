/*
 * Drives hotspot start, stop, restart, status and lasterror, then checks the effect in a later run
 * through status, config get or lasterror, each test on a fresh copy of the state. A start with
 * keywords first checks every value, and a refusal is checked twice: by the message printed and by
 * a later read showing that nothing was stored or started.
 */
using Xunit;

namespace GaldaRex.Tests
{
    public class HotspotTests : ProgramRun
    {
        [Fact]
        public void StartWithStoredSettings()
        {
            // With no arguments, start uses the stored settings, and the program reports this as
            // default.
            Assert.StartsWith("Starting hotspot...default\n", Run("hotspot start"));
            Assert.StartsWith("status_Started\n", Run("hotspot status"));
        }

        [Fact]
        public void StartWithNewValuesStoresThem()
        {
            // Every keyword given to start is stored. For example, inet auto is kept as auto, and
            // mode AP,NONE reads back as conn_mode_ap, conn_enc_open.
            Run("hotspot start ssid CafeNet pass open-sesame inet auto wifi Wi-Fi mode AP,NONE");
            Assert.Equal("ssid: CafeNet\npass: open-sesame\ninet: auto\nwifi: Wi-Fi\nmode: conn_mode_ap, conn_enc_open\n\n\n", Run("config get"));
            Assert.StartsWith("status_Started\n", Run("hotspot status"));
        }

        [Fact]
        public void StopAfterStart()
        {
            Run("hotspot start");
            Assert.StartsWith("Stopping hotspot...\n", Run("hotspot stop"));
            Assert.StartsWith("status_Stopped\n", Run("hotspot status"));
        }

        [Fact]
        public void Restart()
        {
            Assert.StartsWith("Restarting hotstpot...\n", Run("hotspot restart"));
            Assert.StartsWith("status_Started\n", Run("hotspot status"));
        }

        [Fact]
        public void StatusNamesInternetProviderAndClients()
        {
            // A fresh state is stopped. Status still names the upstream adapter and its address,
            // and clients counts one.
            Assert.Equal("status_Stopped\ninternet: 192.0.2.10\nprovider: Ethernet\nclients: 1\n\n", Run("hotspot status"));
        }

        [Fact]
        public void StatusClientsCountsConnected()
        {
            Assert.Equal("clients: 1\n\n", Run("hotspot status clients"));
        }

        [Fact]
        public void LastError()
        {
            // The code prints in hex, and a fresh state holds code 0 with the text No error.
            Assert.Equal("error\ncode: 0x0\ntext: No error\n\n", Run("hotspot lasterror"));
        }

        [Fact]
        public void PasswordRulesOfWpa2AndWep()
        {
            // With the stored WPA2 mode, a password needs 8 to 63 characters, and the é in the
            // second password is refused as an invalid character.
            Assert.StartsWith("Enter an 8 to 63 character Password\nInvalid password", Run("hotspot start pass short"));
            Assert.StartsWith("Password contains invalid character\n", Run("hotspot start pass caf\u00e9-latte"));
            // With WEP, 6 characters fail the length rule of 5, 10 or 26, and 1234g fails the
            // character rule.
            Assert.StartsWith("Enter an 5, 10 or 26 character Password\n", Run("hotspot start mode AdHoc,WEP pass 123456"));
            Assert.StartsWith("Password contains invalid character\n", Run("hotspot start mode AdHoc,WEP pass 1234g"));
            // None of the refused starts stored its password.
            Assert.Equal("pass: galdarex2026\n\n", Run("config get pass"));
            // Here pass comes before mode, yet it is still checked against the WEP rules. The
            // accepted start echoes the mode with no spaces.
            Assert.Contains("mode:conn_mode_adhoc,conn_enc_wep\n", Run("hotspot start pass AbCdE mode AdHoc,WEP"));
        }

        [Fact]
        public void ModeTheAdapterDoesNotSupportIsRefused()
        {
            // The adapter does not offer AdHoc with WPA2, so that combination is refused with the
            // usage line for mode, and the stored mode stays as it was.
            Assert.Equal("Invalid mode: format is mode [AdHoc|AP],[WPA2|WEP|NONE]\n", Run("hotspot start ssid Other mode AdHoc,WPA2"));
            Assert.Equal("mode: conn_mode_ap, conn_enc_wpa2\n\n", Run("config get mode"));
        }

        [Fact]
        public void RefusedStartThenLastErrorSaysWhy()
        {
            // A well-formed GUID that names no Wi-Fi adapter gets past the program's checks. The
            // start then ends in status_Error with code 1, and the expected text shows the GUID in
            // lower case without braces.
            string output = Run("hotspot start wifi {00000000-0000-0000-0000-0000000000AB}");
            Assert.EndsWith("error\ncode: 0x1\ntext: No Wi-Fi adapter has the GUID 00000000-0000-0000-0000-0000000000ab\n\n", output);
            Assert.StartsWith("status_Error\n", Run("hotspot status"));
            Assert.Equal("error\ncode: 0x1\ntext: No Wi-Fi adapter has the GUID 00000000-0000-0000-0000-0000000000ab\n\n", Run("hotspot lasterror"));
        }

        [Fact]
        public void KeywordAfterAnAdapterNameIsRead()
        {
            // An adapter name followed by another keyword must not swallow that keyword, so pass
            // and ssid are still stored.
            Run("hotspot start wifi Wi-Fi pass newpass123");
            Assert.Equal("pass: newpass123\n\n", Run("config get pass"));
            Run("hotspot start inet Ethernet ssid NewNet");
            Assert.Equal("ssid: NewNet\n\n", Run("config get ssid"));
        }

        [Fact]
        public void AdapterThatMatchesNoneStopsTheStart()
        {
            // An adapter name that matches nothing stops the whole start. Run splits No Such Card
            // into three words, yet the message echoes them joined by spaces.
            Assert.Equal("Invalid inet adapter : NoSuchAdapter\n", Run("hotspot start ssid NewNet inet NoSuchAdapter pass newpass123"));
            Assert.Equal("Invalid wifi adapter : No Such Card\n", Run("hotspot start ssid NewNet wifi No Such Card"));
            // Neither refused start stored its ssid or started the hotspot.
            Assert.Equal("ssid: GaldaRexNet\n\n", Run("config get ssid"));
            Assert.StartsWith("status_Stopped\n", Run("hotspot status"));
        }

        [Fact]
        public void StatusFindsTheInternetAdapterByGuidInAnyForm()
        {
            // A lower-case GUID without upper-case letters still selects the Ethernet adapter, so
            // status prints that adapter's address.
            Run("hotspot start inet {cd1fa1db-3a25-47db-a48e-1074093f6412}");
            Assert.Contains("\ninternet: 192.0.2.10\n", Run("hotspot status"));
        }
    }
}
