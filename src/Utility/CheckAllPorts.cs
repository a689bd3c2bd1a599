/*
 * Checks that the web server port and then the MySQL port have no active TCP listener on this
 * machine, and reports the result through the two handlers given to the constructor.
 * StartCheckingPorts runs a chain where each step calls the next only on success: web server
 * ports, MySQL, then the SSL and SMTP steps, which pass straight on to the success handler. The
 * first busy port stops the chain and passes a name and the port number to the failure handler.
 * StartBasicCheckingPorts does the same two checks inline, and each run ends in exactly one
 * handler call.
 */
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Diagnostics;

namespace BRADEZO.Utility
{
    public class CheckAllPorts
    {
        #region member variables
        private NetworkHelper.HandleRequest portCheckOKHandler;
        private NetworkHelper.HandleError portCheckFailedHandler;

        private int webserverport;
        private int mysql;
        private string webServerName;

        /// <summary>
        /// The constructor sets this to true, so StartBasicCheckingPorts on an object built here
        /// takes its inline branch rather than StartCheckingPorts.
        /// </summary>
        private bool IsThisFree = false;
        #endregion

        public CheckAllPorts(NetworkHelper.HandleRequest portCheckOKHandler,
                             NetworkHelper.HandleError portCheckFailedHandler,
                                      int webserverport,
                                      int mysql,
                                      string webServerName)
        {
            this.portCheckOKHandler = portCheckOKHandler;
            this.portCheckFailedHandler = portCheckFailedHandler;

            this.webserverport = webserverport;
            this.mysql = mysql;
            IsThisFree = true;
            this.webServerName = webServerName;

        }
        public void StartCheckingPorts()
        {
            CheckApachePorts();
        }

        public void CheckApachePorts()
        {
            // The list holds only the web server port. Any port added to it is checked in order,
            // and the first busy one ends the run before MySQL is checked.
            List<int> allPorts = new List<int>();
            allPorts.Add(webserverport);
            foreach (var port in allPorts)
            {
                if (!CheckSinglePort(port))
                {
                    portCheckFailedHandler(webServerName, port);
                    return;
                }
            }
            CheckMySQLPorts();
        }
        public void CheckMySQLPorts()
        {
            int port = mysql;
            if (!CheckSinglePort(port))
            {
                portCheckFailedHandler(Constants.APP_MYSQL, port);
                return;
            }
            else
                CheckSSLPorts();

        }

        public void CheckSSLPorts()
        {
            CheckSMTPPorts();
        }

        public void CheckSMTPPorts()
        {
            portCheckOKHandler();
        }

        public static bool CheckSinglePort(int port)
        {
            try
            {
                IPGlobalProperties ipGlobalProp = IPGlobalProperties.GetIPGlobalProperties();
                System.Net.IPEndPoint[] tcpListenerPorts = ipGlobalProp.GetActiveTcpListeners();

                foreach (System.Net.IPEndPoint tcpEndPoint in tcpListenerPorts)
                {
                    if (tcpEndPoint.Port == port)
                    {
                        return false;
                    }
                }
                return true;
            }
            catch (System.Net.Sockets.SocketException e)
            {
                Debug.WriteLine(e.Message.ToString());
                return false;
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message.ToString());
                return false;
            }
        }

        public void StartBasicCheckingPorts()
        {
            if (!IsThisFree)
            {
                StartCheckingPorts();
            }
            else
            {
                if (!CheckSinglePort(webserverport))
                {
                    portCheckFailedHandler(webServerName, webserverport);
                }
                else if (!CheckSinglePort(mysql))
                {
                    portCheckFailedHandler(Constants.APP_MYSQL, mysql);
                }
                else
                    portCheckOKHandler();
            }
        }


    }
}
