/*
 * Runs the program's client commands against a fresh copy of the seed state and checks the printed
 * text for three MAC addresses that the assertions expect as connected, disconnected and blocked.
 * xUnit builds a new ProgramRun for each test, so each test copies the seed state again, and a
 * change such as a remove or an access change never reaches another test.
 */
using Xunit;

namespace GaldaRex.Tests
{
    public class ClientTests : ProgramRun
    {
        /// <summary>
        /// The assertions expect Laptop to be connected, Phone to be disconnected and Tablet to be
        /// blocked.
        /// </summary>
        private const string Laptop = "3C:22:FB:10:20:30";
        private const string Phone = "A4:50:46:40:50:60";
        private const string Tablet = "F0:27:2D:70:80:90";

        [Fact]
        public void ListShowsAllButBlocked()
        {
            // The plain list includes connected and disconnected clients but leaves out the
            // blocked one. StartsWith also fixes the order, so the laptop must come first.
            string output = Run("client list");
            Assert.StartsWith("client: " + Laptop + "\n", output);
            Assert.Contains("client: " + Phone + "\n", output);
            Assert.DoesNotContain(Tablet, output);
        }

        [Fact]
        public void ListConnected()
        {
            string output = Run("client list connected");
            // Each client block prints client, vendor, hostname and state in that order. The state
            // is printed as the enum name.
            Assert.StartsWith("client: " + Laptop + "\nvendor: Apple\nhostname: laptop\nstate: CLIENT_STATE_CONNECTED\n", output);
            Assert.DoesNotContain(Phone, output);
        }

        [Fact]
        public void ListDisconnected()
        {
            string output = Run("client list disconnected");
            Assert.StartsWith("client: " + Phone + "\n", output);
            Assert.DoesNotContain(Laptop, output);
        }

        [Fact]
        public void ListBlocked()
        {
            string output = Run("client list blocked");
            Assert.StartsWith("client: " + Tablet + "\nvendor: Amazon\nhostname: tablet\nstate: CLIENT_STATE_BLOCKED\n", output);
            Assert.DoesNotContain(Laptop, output);
        }

        [Fact]
        public void InfoOfOneClient()
        {
            string output = Run("client info " + Phone);
            Assert.StartsWith("client: " + Phone + "\nvendor: Xiaomi\nhostname: phone\n", output);
            // An info record ends with the access lines and then two blank lines, which is one
            // more than a single access query prints.
            Assert.EndsWith("totalconnections: 3\naccess.internet: True\naccess.local: False\n\n\n", output);
        }

        [Fact]
        public void AccessOfAClientAndTheDefault()
        {
            // Allowing local access is checked for one client. The later default changes must not
            // touch it.
            Assert.Equal("access.local: False\n\n", Run("client access local " + Phone));
            Run("client access local " + Phone + " allow");
            Assert.Equal("access.local: True\n\n", Run("client access local " + Phone));
            // After the default internet right is turned off, the default local right still reads
            // True, so the two default rights are expected to be kept apart.
            Run("client access internet default disallow");
            Assert.Equal("access.internet: False\n\n", Run("client access internet default"));
            Assert.Equal("access.local: True\n\n", Run("client access local default"));
        }

        [Fact]
        public void RemoveOnlyAKnownClient()
        {
            // Both removes are run, but only the disconnected phone may go. Afterwards the
            // disconnected list is empty and prints only a newline, while the connected laptop's
            // info still prints.
            Run("client remove " + Phone);
            Run("client remove " + Laptop);
            Assert.Equal("\n", Run("client list disconnected"));
            Assert.StartsWith("client: " + Laptop, Run("client info " + Laptop));
        }
    }
}
