/*
 * Tests NetworkHelper's port, host-name and address helpers and CheckAllPorts against real
 * loopback sockets. A busy port comes from a TcpListener on port 0, which gets a number chosen by
 * the system and stays bound until finally stops it. A free port comes from StackFolder.FreePort.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using BRADEZO.Utility;
using Xunit;

namespace BRIDATIA.Tests
{
    public class NetworkTests
    {
        /// <summary>
        /// The web server port is checked first, then MySQL's; only the first busy one is reported.
        /// </summary>
        [Fact]
        public void PortCheckReportsTheFirstBusyPortOrSuccess()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var busy = ((IPEndPoint)listener.LocalEndpoint).Port;
            var free = StackFolder.FreePort();
            try
            {
                var reports = new List<string>();
                NetworkHelper.HandleRequest ok = () => reports.Add("ok");
                NetworkHelper.HandleError failed = (app, port) => reports.Add(app + ":" + port);

                // All four checks append to one list. Both ports busy reports only the web server,
                // under its app name. A free web port with MySQL busy reports MySQL with that port
                // from both the basic and the full check. Both free reports ok.
                new CheckAllPorts(ok, failed, busy, busy, "Nginx").StartBasicCheckingPorts();
                new CheckAllPorts(ok, failed, free, busy, "Nginx").StartBasicCheckingPorts();
                new CheckAllPorts(ok, failed, free, busy, "Nginx").StartCheckingPorts();
                new CheckAllPorts(ok, failed, free, free, "Nginx").StartBasicCheckingPorts();

                Assert.Equal(new[] { "Nginx:" + busy, "MySQL:" + busy, "MySQL:" + busy, "ok" }, reports);
                // Expected true for the port with a listener and false for the free one.
                Assert.True(NetworkHelper.CheckIfLocalPortIsOpen(busy));
                Assert.False(NetworkHelper.CheckIfLocalPortIsOpen(free));
            }
            finally
            {
                listener.Stop();
            }
        }

        [Fact]
        public void PortBoundAtLocalhostIsNotAvailable()
        {
            // The first address localhost resolves to may be IPv4 or IPv6; IsPortAvailable must
            // report the port taken either way.
            var listener = new TcpListener(Dns.GetHostEntry("localhost").AddressList[0], 0);
            listener.Start();
            try
            {
                Assert.False(NetworkHelper.IsPortAvailable(((IPEndPoint)listener.LocalEndpoint).Port));
            }
            finally
            {
                listener.Stop();
            }
            Assert.True(NetworkHelper.IsPortAvailable(StackFolder.FreePort()));
        }

        [Fact]
        public void PortTextMustBeANumberFrom1To65535()
        {
            // The range is 1 to 65535 inclusive: 0 and 65536 fall just outside, and 80a is not a
            // whole number.
            int port;
            Assert.True(NetworkHelper.GetPortNumberFromText("65535", out port));
            Assert.Equal(65535, port);
            Assert.False(NetworkHelper.GetPortNumberFromText("0", out port));
            Assert.False(NetworkHelper.GetPortNumberFromText("65536", out port));
            Assert.False(NetworkHelper.GetPortNumberFromText("80a", out port));
        }

        [Fact]
        public void HostNamesAreCheckedAndSiteLinksLeaveOutDefaultPorts()
        {
            string host;
            Assert.True(NetworkHelper.GetVirtualHostNameFromText("site.local", out host));
            Assert.Equal("site.local", host);
            // Blank text and text containing a space are rejected; on rejection host is set to
            // null.
            Assert.False(NetworkHelper.GetVirtualHostNameFromText("   ", out host));
            Assert.False(NetworkHelper.GetVirtualHostNameFromText("bad host", out host));
            Assert.Null(host);

            // Port 80 for http, or 443 for https, is left out of the link; any other port is
            // appended. A non-empty last argument replaces the port, as 9000 does 8443, while null
            // or empty falls back to the configured one.
            Assert.Equal("http://localhost", NetworkHelper.CreateLinkToOpenSite(80, 443, "localhost", false, null));
            Assert.Equal("http://localhost:8080", NetworkHelper.CreateLinkToOpenSite(8080, 443, "localhost", false, ""));
            Assert.Equal("https://localhost:8443", NetworkHelper.CreateLinkToOpenSite(80, 8443, "localhost", true, null));
            Assert.Equal("https://site.local:9000", NetworkHelper.CreateLinkToOpenSite(80, 8443, "site.local", true, "9000"));
        }

        [Fact]
        public void LocalAddressesAreIPv4Only()
        {
            // Each string must parse as IPv4; an empty list passes too.
            foreach (var address in NetworkHelper.GetInterNetworkIPAddress())
            {
                Assert.Equal(AddressFamily.InterNetwork, IPAddress.Parse(address).AddressFamily);
            }
        }
    }
}
