/*
 * Wraps Windows service control for the rest of the program: checking whether a service is
 * installed or running, starting and stopping it with a wait of at most
 * Constants.serviceruntimeout seconds, and changing its start mode through the Service Control
 * Manager API. It also reads a user's file-system rights on a directory. Status checks compare the
 * string form of ServiceController.Status with values in Constants. The start and stop methods
 * call the optional request callback only after the wait succeeds. Failures are either rethrown as
 * a "ServiceStartFailed" exception or passed to an error delegate.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.ServiceProcess;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;

namespace BRADEZO.Utility
{
    public static class ServiceHelper
    {
        #region P/Invoke imports Windows Api
        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern bool ChangeServiceConfig(
            IntPtr hService,//The handle of the service. The hService handle must have the SERVICE_CHANGE_CONFIG access right. 
            UInt32 nServiceType,//[in] The service type
            UInt32 nStartType, //[in] The service start option. This parameter can be one of the values listed at http://msdn.microsoft.com/en-us/library/windows/desktop/ms682450(v=vs.85).aspx
            UInt32 nErrorControl,//[in] The severity of the error
            String lpBinaryPathName, //[in] The path to the service binary file.
            String lpLoadOrderGroup, //[in] A pointer to the name of the load ordering group of which this service is a member. Use NULL if lpLoadOrderGroup is not NULL.
            IntPtr lpdwTagId,//[out, optional] A pointer to a variable that receives a tag value that is unique in the group specified in the lpLoadOrderGroup 
            [In] char[] lpDependencies,//[in] A pointer to a double null-terminated array of null-separated names of services or load ordering groups that the system must start before this service
            String lpServiceStartName,//[in, optional] The name of the account under which the service should run. 
            String lpPassword,//[in, optional] The password to the account name specified by the lpServiceStartName
            String lpDisplayName);

        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        private static extern IntPtr OpenService(IntPtr hSCManager, string lpServiceName, uint dwDesiredAccess);

        [DllImport("advapi32.dll", EntryPoint = "OpenSCManagerW", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern IntPtr OpenSCManager(string machineName, string databaseName, uint dwAccess);

        /// <summary>
        /// SERVICE_NO_CHANGE tells ChangeServiceConfig to leave a numeric setting as it is. The
        /// access masks are combined with | when the service is opened.
        /// </summary>
        private const uint SERVICE_NO_CHANGE = 0xFFFFFFFF;
        private const uint SERVICE_QUERY_CONFIG = 0x00000001;
        private const uint SERVICE_CHANGE_CONFIG = 0x00000002;
        private const uint SC_MANAGER_ALL_ACCESS = 0x000F003F;
        #endregion

        /// <summary>
        /// Receives the exceptions caught by the two-argument ServiceStop. While it is null, those
        /// exceptions reach no caller.
        /// </summary>
        public static HandleErrorRequest exceptionStopHandler;

        /// <summary>
        /// Opens the Service Control Manager with full access, opens the named service with query
        /// and change-config rights, then rewrites only its start type. The caller needs rights to
        /// the manager. A zero handle from either open throws ExternalException with a fixed
        /// message and no Win32 error code.
        /// </summary>
        public static void ChangeStartMode(ServiceController svc, ServiceStartMode mode)
        {
            var scManagerHandle = OpenSCManager(null, null, SC_MANAGER_ALL_ACCESS);
            if (scManagerHandle == IntPtr.Zero)
                throw new ExternalException("Open Service Manager Error");

            var serviceHandle = OpenService(
                scManagerHandle,
                svc.ServiceName,
            SERVICE_QUERY_CONFIG | SERVICE_CHANGE_CONFIG);

            if (serviceHandle == IntPtr.Zero)
                throw new ExternalException("Open Service Error");

            // The ServiceStartMode value is cast straight to the Win32 start type because the enum
            // numbers match (Automatic 2, Manual 3, Disabled 4), so Manual passes 3. Service type
            // and error control get SERVICE_NO_CHANGE, and every null argument keeps its current
            // setting.
            var result = ChangeServiceConfig(
                serviceHandle,
                SERVICE_NO_CHANGE,
                (uint)mode,
                SERVICE_NO_CHANGE,
                null,
                null,
                IntPtr.Zero,
                null,
                null,
                null,
                null);

            if (result == false)
            {
                // SetLastError = true on the import keeps the failing call's error code for this
                // read. Win32Exception turns that code into the system's message text for the
                // thrown exception.
                int nError = Marshal.GetLastWin32Error();
                var win32Exception = new Win32Exception(nError);
                throw new ExternalException("Could not change service start type: "
                    + win32Exception.Message);
            }
        }

        #region external delegates
        /// <summary>
        /// Callback types. In the shown code, HandleRequest is the completion callback of
        /// ServiceRun and ServiceStop, and HandleErrorRequest carries stop failures.
        /// </summary>
        public delegate void HandleRequest();
        public delegate void HandleRequestWithIntArgument(int id);
        public delegate void HandleErrorRequest(Exception e);
        public delegate void HandleRequestWithObject(object sender);
        public delegate void HandleRequestWithBool(bool condition);
        public delegate void HandleRequestWithProcessID(int ProcID);
        public delegate void HandleRequestWithResult(string result);
        public delegate void HandleRequestWithDelegateArgument(HandleRequest arg);
        #endregion

        #region public static methods
        /// <summary>
        /// Returns true only when the status text equals Constants.serviceStatusRunning. A stopped
        /// service, any pending or paused state, a missing service and any exception all give
        /// false, so false does not show that the service exists.
        /// </summary>
        public static bool IsServiceActive(string serviceName)
        {
            try
            {
                using var sc = new ServiceController
                {
                    ServiceName = serviceName
                };

                var status = sc.Status.ToString();
                if (status == Constants.serviceStatusRunning) return true;
                else if (status == Constants.serviceStatusStopped) return false;
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message.ToString());
            }


            return false;
        }

        /// <summary>
        /// Starts the service only when its status equals Constants.serviceStatusStopped. It waits
        /// up to Constants.serviceruntimeout seconds for Running, then calls request and returns
        /// true. Any other status, such as Running or StartPending, returns false without touching
        /// the service.
        /// </summary>
        public static bool ServiceRun(string serviceName, HandleRequest request)
        {
            try
            {
                using var sc = new ServiceController();

                sc.ServiceName = serviceName;
                var status = sc.Status.ToString();

                if (status == Constants.serviceStatusStopped)
                {

                    sc.Start();
                    var timeout = new TimeSpan(0, 0, Constants.serviceruntimeout);

                    sc.WaitForStatus(ServiceControllerStatus.Running, timeout);

                    if (request != null) request();
                    return true;
                }

            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message.ToString());
                var ex = e;

                // A message that already starts with "ServiceStartFailed" is rethrown as it is.
                // Any other exception, including a wait timeout or a missing service, is replaced
                // by one naming the service: serviceName "web" gives "ServiceStartFailed:<web>".
                // The replacement has no inner exception, so the original text reaches only debug
                // output.
                if (!e.Message.StartsWith("ServiceStartFailed"))
                {
                    ex = new Exception("ServiceStartFailed:<" + serviceName + ">");
                }
                throw ex;
            }

            return false;
        }

        /// <summary>
        /// Returns true only when the service was running and reached Stopped in time. A service
        /// that is not running gives false, and any exception goes to exceptionStopHandler and also
        /// gives false.
        /// </summary>
        public static bool ServiceStop(string serviceName, HandleRequest request)
        {
                try
                {
                    using var sc = new ServiceController();

                    sc.ServiceName = serviceName;

                    var status = sc.Status.ToString();

                    if (status == Constants.serviceStatusRunning)
                    {
                        sc.Stop();

                        // A service that has not reported Stopped within Constants.serviceruntimeout
                        // seconds makes WaitForStatus throw, which goes to the handler.
                        sc.WaitForStatus(ServiceControllerStatus.Stopped, new TimeSpan(0, 0, Constants.serviceruntimeout));

                        if (request != null) request();
                        return true;
                    }
                }
                catch (Exception e)
                {
                    if (exceptionStopHandler != null) exceptionStopHandler(e);
                }

                return false;
        }

        /// <summary>
        /// Unlike the two-argument overload, a service that is not running also returns true,
        /// without calling request. Here false means only that an exception was caught and passed
        /// to exceptionDelHandler.
        /// </summary>
        public static bool ServiceStop(string serviceName, HandleRequest request, HandleErrorRequest exceptionDelHandler)
        {
            try
            {
                using var sc = new ServiceController();

                sc.ServiceName = serviceName;

                var status = sc.Status.ToString();

                if (status == Constants.serviceStatusRunning)
                {
                    sc.Stop();

                    sc.WaitForStatus(ServiceControllerStatus.Stopped, new TimeSpan(0, 0, Constants.serviceruntimeout));

                    if (request != null) request();
                }
                return true;
            }
            catch (Exception e)
            {
                if (exceptionDelHandler != null) exceptionDelHandler(e);
                return false;
            }
        }

        public static bool CheckServiceInstalled(String servicename)
        {
            using var sc = new ServiceController();

            try
            {
                sc.ServiceName = servicename;
                var status = sc.Status.ToString();
                // A status in any state, pending or paused included, means installed. A missing
                // service throws InvalidOperationException and gives false.
                return true;
            }
            catch (InvalidOperationException e)
            {
                Debug.WriteLine(e.Message.ToString());
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message.ToString());
            }

            return false;
        }

        /// <summary>
        /// Returns the FileSystemRights of the first rule, explicit or inherited, whose account
        /// name equals NtAccountName ignoring case under the current culture. Allow and deny rules
        /// are treated alike, and later matching rules are not combined. A missing directory throws
        /// ArgumentException, and no matching rule throws IOException, both with empty messages.
        /// </summary>
        public static FileSystemRights GetAllRulesForDirAndUser(string path, string NtAccountName)
        {
            if (!Directory.Exists(path))
            {
                throw new ArgumentException(String.Empty);
            }

            DirectoryInfo dirinfo = new DirectoryInfo(path);
            DirectorySecurity dirsecurity = dirinfo.GetAccessControl(AccessControlSections.All);
            AuthorizationRuleCollection colAccessRules = dirsecurity.GetAccessRules(true, true, typeof(NTAccount));
            AuthorizationRuleCollection colSIDaccRules = dirsecurity.GetAccessRules(true, true, typeof(SecurityIdentifier));

           
            // The SID form of the rules is only written to debug output. Matching uses the
            // NTAccount form below.
            foreach (AuthorizationRule accessrule in colSIDaccRules)
            {
                Debug.WriteLine(accessrule.IdentityReference.Value);
            }

            Debug.WriteLine("For NTAccount:");
            foreach (AuthorizationRule accessrule in colAccessRules)
            {
                Debug.WriteLine(accessrule.IdentityReference.Value);
                if (accessrule.IdentityReference.Value.Equals(NtAccountName, StringComparison.CurrentCultureIgnoreCase))
                {
                    FileSystemRights rights = ((FileSystemAccessRule)accessrule).FileSystemRights;

                    if ((((FileSystemAccessRule)accessrule).FileSystemRights & FileSystemRights.WriteData) > 0)
                    {
                        Debug.WriteLine(string.Format("{0} has write access to {1}", NtAccountName, path));
                    }
                    else
                    {
                        Debug.WriteLine(string.Format("{0} does not have write access to {1}", NtAccountName, path));
                    }

                    if ((((FileSystemAccessRule)accessrule).FileSystemRights & FileSystemRights.ReadData) > 0)
                    {
                        Debug.WriteLine(string.Format("{0} has ReadData access to {1}", NtAccountName, path));
                    }
                    else
                    {
                        Debug.WriteLine(string.Format("{0} does not have ReadData access to {1}", NtAccountName, path));
                    }

                    // FileSystemRights.Read is a combined mask (ReadData, ReadExtendedAttributes,
                    // ReadAttributes, ReadPermissions), so this test is true when any one of those
                    // bits is set, not only when all are.
                    if ((((FileSystemAccessRule)accessrule).FileSystemRights & FileSystemRights.Read) > 0)
                    {
                        Debug.WriteLine(string.Format("{0} has Read access to {1}", NtAccountName, path));
                    }
                    else
                    {
                        Debug.WriteLine(string.Format("{0} does not have Read access to {1}", NtAccountName, path));
                    }

                    return rights;



                }
            }

            throw new IOException(String.Empty);
        }
        #endregion
    }
}
