/*
 * Checks the config, power_management, pause_policy and interface commands by exact text against a
 * fresh copy of the seed state. The tests also check that a value the program refuses leaves the
 * stored state unchanged.
 */
using Xunit;

namespace GaldaRex.Tests
{
    public class ConfigTests : ProgramRun
    {
        [Fact]
        public void ConfigGetPrintsAllSettings()
        {
            // The full listing ends with two blank lines, which is one more than a single setting
            // prints.
            Assert.Equal("ssid: GaldaRexNet\npass: galdarex2026\ninet: Ethernet\nwifi: Wi-Fi\nmode: conn_mode_ap, conn_enc_wpa2\n\n\n", Run("config get"));
        }

        [Fact]
        public void ConfigGetEachSetting()
        {
            Assert.Equal("pass: galdarex2026\n\n", Run("config get pass"));
            Assert.Equal("inet: Ethernet\n\n", Run("config get inet"));
            Assert.Equal("wifi: Wi-Fi\n\n", Run("config get wifi"));
            Assert.Equal("mode: conn_mode_ap, conn_enc_wpa2\n\n", Run("config get mode"));
        }

        [Fact]
        public void PowerManagementGetAndSet()
        {
            Assert.Equal("power_management: Running\n\n", Run("power_management get"));
            // The value after set= is written in capitals, and get prints the enum name, so NONE
            // reads back as None.
            Run("power_management set=NONE");
            Assert.Equal("power_management: None\n\n", Run("power_management get"));
            Run("power_management set=RUNNING");
            Assert.Equal("power_management: Running\n\n", Run("power_management get"));
        }

        [Fact]
        public void UnknownPolicyValuesChangeNothing()
        {
            // Values are matched by case, so lower-case running is refused. The get that follows
            // shows nothing was written.
            Assert.StartsWith("Unknown power management mode 'running'", Run("power_management set=running"));
            Assert.Equal("power_management: Running\n\n", Run("power_management get"));
            Assert.StartsWith("Unknown pause policy mode 'ALWAYS'", Run("pause_policy set=ALWAYS"));
            Assert.Equal("pause_policy: PausePolicyNever\n\n", Run("pause_policy get"));
        }

        [Fact]
        public void InterfaceList()
        {
            string output = Run("interface list");
            // Interfaces are expected in the order Ethernet then Wi-Fi. Each block gives the name,
            // then guid, mac and ip lines, then a blank line.
            Assert.StartsWith("Ethernet\nguid: {CD1FA1DB-3A25-47DB-A48E-1074093F6412}\nmac: 00-1A-2B-3C-4D-5E\nip: 192.0.2.10\n\nWi-Fi\n", output);
        }

        [Fact]
        public void InterfaceInfoByName()
        {
            // name= picks one interface by its exact name, and its GUID prints in upper case
            // inside braces.
            Assert.Equal("Wi-Fi\nguid: {662FC264-76DB-44D7-AF58-72A139D07E3F}\nmac: 00-1A-2B-3C-4D-5F\nip: 192.0.2.1\n\n", Run("interface info name=Wi-Fi"));
        }
    }
}
