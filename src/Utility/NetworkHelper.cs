/*
 * Static network utilities for the local machine. They list its IPv4 addresses, probe whether a
 * TCP port is free or already accepting connections, and validate port and host-name text. They
 * also build the URL of a local site, ping a download host and pick a random repository server
 * name. The nested delegate types describe callbacks handed between components.
 */
using BRADEZO.Model;
using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Collections.Generic;
using System.Diagnostics;

namespace BRADEZO.Utility
{
    public class NetworkHelper
    {
        public delegate void HandleChangeWithNumberId(int id);

        /// <summary>
        /// Parameterless callback; NginxWebServer stores one through SetNextProgramEntity and
        /// invokes it from OperationSuccess.
        /// </summary>
        public delegate void HandleRequest();
        public delegate void HandleError(string app, int port);

        public delegate void HandleRequestInIntOutVoid(int type);
        public delegate void HandleRequestInBoolOutVoid(bool type);

        public static List<string> GetInterNetworkIPAddress()
        {
            List < string > addresses = new List<string>();
            IPHostEntry host;
            // Resolves this machine's own host name and keeps only the IPv4 addresses, as strings;
            // the list can be empty.
            host = Dns.GetHostEntry(Dns.GetHostName());
            foreach (IPAddress ip in host.AddressList)
            {
                if (ip.AddressFamily == AddressFamily.InterNetwork)
                {
                    addresses.Add(ip.ToString());
                }
            }
            return addresses;
        }

        public static bool IsPortAvailable(int port)
        {
            try 
            { 
                // Binds a listener to the first address that localhost resolves to, which may be
                // IPv6 or IPv4, so a true result holds for that address only; any failure,
                // including a port in use, returns false.
                IPAddress localAddr = Dns.GetHostEntry("localhost").AddressList[0];
                TcpListener tcpListener = new TcpListener(localAddr, port); 
                tcpListener.Start();
                tcpListener.Stop();
                return true;
            }
            catch (SocketException ex) 
            {
                Debug.WriteLine(ex.Message.ToString());
            }
            catch( Exception ex)
            {
                Debug.WriteLine(ex.Message.ToString());
            }
            return false;
        }

        public static bool GetPortNumberFromText (string text,out int port)
        {
            if(Conversions.IntgerFromString(text,out port))
            {
                // Accepts 1 to 65535; 0 is rejected even though it parses.
                if (port > 0 && port < 65536)
                {
                    return true;
                }
            }
            return false;
        }

        public static bool GetVirtualHostNameFromText (string text,out string hostname)
        {
            hostname = null;
            if(!String.IsNullOrEmpty(text)&& !String.IsNullOrWhiteSpace(text))
            {
                // CheckHostName accepts DNS names as well as IPv4 and IPv6 address text; empty or
                // whitespace-only text is rejected before this check.
                if(Uri.CheckHostName(text) != UriHostNameType.Unknown)
                {
                    hostname = text;
                    return true;
                }
            }
            return false;
        }

        public static string CreateLinkToOpenSite(int defapacheport,int defsslport ,string servername,bool isSsl,string hostport)
        {
            string link = "http://";
            if(isSsl)
            {
                link = "https://";
            }
            link += servername;
            if (!string.IsNullOrEmpty(hostport) && !string.IsNullOrWhiteSpace(hostport))
            {
                link = link + ":" + hostport;
            }
            else
            {
                if (isSsl)
                {
                    if (defsslport != 443)
                    {
                        link = link + ":" + defsslport.ToString();
                    }
                }
                else
                {
                    if (defapacheport != 80)
                    {
                        link = link + ":" + defapacheport.ToString();
                    }
                }
            }
            return link;
        }

        public static bool CheckIfInternetConnectionIsOn()
        {
            using Ping p = new Ping();
            PingOptions options = new PingOptions();
            options.DontFragment = true;
            string data = string.Empty;
            // Sends a 32-byte payload of the letter a with a 120 ms timeout; any status other than
            // Success gives false, while exceptions thrown by Send are not caught here.
            for (int i = 0; i < 32; i++) { data += "a"; }
            byte[] buffer = System.Text.Encoding.ASCII.GetBytes(data);
            int timeout = 120;
            PingReply reply = p.Send(Constants.mampdownloadsite, timeout, buffer, options);
            if (reply.Status == IPStatus.Success)
            {
                return true;
            }else
            {
                return false;
            }
        }
        public static string RandomizeBRIDATIARepositoryServerName()
        {
            Random r = new Random();
            // Next(1, 11) excludes 11, so the name is packages1 through packages10.
            int serverIndex = r.Next(1, 11);
            string serverName = "packages" + serverIndex;
            return serverName;
        }

        public static bool CheckIfLocalPortIsOpen(int port)
        {
            using var tcpClient = new TcpClient();
            try
            { 
                // Only the IPv4 loopback address is tried; a refused or failed connection returns
                // false.
                tcpClient.Connect("127.0.0.1", port);
                tcpClient.Close();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
