/*
 * Checks the switch commands for UPnP server and forwarding, nxdomain and pause_policy, plus the
 * error list, by exact output on a fresh copy of the state. A bare form prints current values,
 * while onoff= or set= changes one value. Most tests read the value back in a separate run, since
 * each run reloads the state file.
 */
using Xunit;

namespace GaldaRex.Tests
{
    public class ServiceSwitchTests : ProgramRun
    {
        [Fact]
        public void UpnpServer()
        {
            // The server switch is off, so the expected running line is not running.
            Assert.Equal("upnp server: off\nupnp running: not running\n\n", Run("upnp server"));
        }

        [Fact]
        public void UpnpServerOnOff()
        {
            // The server's onoff=on output is not checked here; only the read in the next run is.
            Run("upnp server onoff=on");
            Assert.Equal("upnp server: on\n\n", Run("upnp server onoff"));
            Run("upnp server onoff=off");
            Assert.Equal("upnp server: off\n\n", Run("upnp server onoff"));
        }

        [Fact]
        public void UpnpForwardingAndUpstream()
        {
            // Forwarding is off in a fresh state, and the upstream line reads present on its own.
            Assert.Equal("upnp forwarding: off\nupnp upstream: present\n\n", Run("upnp forwarding"));
            Assert.Equal("upnp upstream: present\n\n", Run("upnp forwarding upstream"));
        }

        [Fact]
        public void UpnpForwardingOnOff()
        {
            // Unlike the server switch, forwarding's onoff=on prints the new value at once.
            Assert.Equal("upnp forwarding: on\n\n", Run("upnp forwarding onoff=on"));
            Assert.Equal("upnp forwarding: on\n\n", Run("upnp forwarding onoff"));
            Run("upnp forwarding onoff=off");
            Assert.Equal("upnp forwarding: off\n\n", Run("upnp forwarding onoff"));
        }

        [Fact]
        public void NxDomainOnOff()
        {
            Assert.Equal("nxdomain: Enabled\n\n", Run("nxdomain onoff"));
            // off maps to Disabled and on to Enabled, and each set prints the value that results.
            Assert.Equal("nxdomain: Disabled\n\n", Run("nxdomain onoff=off"));
            Assert.Equal("nxdomain: Enabled\n\n", Run("nxdomain onoff=on"));
        }

        [Fact]
        public void PausePolicyGetAndSet()
        {
            Assert.Equal("pause_policy: PausePolicyNever\n\n", Run("pause_policy get"));
            // ONNOINTERNET maps to PausePolicyNoInternet and NEVER to PausePolicyNever.
            Run("pause_policy set=ONNOINTERNET");
            Assert.Equal("pause_policy: PausePolicyNoInternet\n\n", Run("pause_policy get"));
            Run("pause_policy set=NEVER");
            Assert.Equal("pause_policy: PausePolicyNever\n\n", Run("pause_policy get"));
        }

        [Fact]
        public void ErrorList()
        {
            // Each error code prints in hex beside its name, in numeric order, matching
            // ErrorNumbers from 0 to 2.
            Assert.Equal("0x0 Success\n0x1 AdapterNotFound\n0x2 ModeNotSupported\n\n", Run("error list"));
        }
    }
}
