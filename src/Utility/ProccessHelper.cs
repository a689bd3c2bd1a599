/*
 * Tracks and stops the server processes the application launches. For Apache, nginx and MySQL a
 * PID is read from a file; for php-cgi it is taken from the live process list. That ID is then
 * matched against the processes currently running under the same name. WMI queries on
 * Win32_Process find a process's parent and walk its child tree, so a process can be killed
 * together with every descendant. Most checks catch exceptions, log them and answer false or -1.
 */
using BRADEZO.Model;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Management;

namespace BRADEZO.Utility
{
    public class ProccessHelper
    {
        public ProccessHelper()
        {

        }
        /// <summary>
        /// Returns the stored PID for a server, or -1 when the file is missing, cannot be read as
        /// an integer, or the name matches none of the branches.
        /// </summary>
        public static long GetLatestProcessID(string name, bool child = false,string mysqldatadir = null)
        {
            // child changes nothing for Apache: both Apache branches read the same PID file and
            // return the same value.
            if(name == Constants.PROC_APACHE && child == true)
            {
                var procpath = Settings.GetBaseBridatiaPath()+Constants.apacheprocesspidpath;
                if (FileManager.FileExists(procpath))
                {
                    int procId = 0;
                    if(FileManager.ReadFileAndConvertToInt(procpath,out procId))
                    {
                        return procId;
                    }
                    return -1;
                }
            }else if (name == Constants.PROC_APACHE)
            {
                var procpath = Settings.GetBaseBridatiaPath() + Constants.apacheprocesspidpath;
                if (FileManager.FileExists(procpath))
                {
                    int procId = 0;
                    if (FileManager.ReadFileAndConvertToInt(procpath, out procId))
                    {
                        return procId;
                    }
                    return -1;
                }
            }
            else if (name == Constants.PROC_NGINX)
            {
                var procpath = Settings.GetBaseBridatiaPath() + Constants.NginxProcessPidPath;
                if (FileManager.FileExists(procpath))
                {
                    int procId = 0;
                    if (FileManager.ReadFileAndConvertToInt(procpath, out procId))
                    {
                        return procId;
                    }
                    return -1;
                }
            }
            else if (name == Constants.PROC_MYSQL)
            {
                var procpath = Settings.GetBaseBridatiaPath() + Constants.mysqlprocesspidpath;
                // A given data folder replaces the default PID location.
                if(mysqldatadir != null)
                    procpath = FileManager.ChangeSlashToBackSlash(mysqldatadir);

                var procfiles = FileManager.GetAllFileNamesFromDirectoryWithFileMask(procpath, "*.pid");
                foreach (var procfile in procfiles)
                {
                    // Each file name is appended straight to the folder path; the first .pid file
                    // that parses as an integer wins, and unreadable ones are skipped.
                    var currentprocpath = procpath + procfile;
                    if (FileManager.FileExists(currentprocpath))
                    {
                        int procId = 0;
                        if (FileManager.ReadFileAndConvertToInt(currentprocpath, out procId))
                        {
                            return procId;
                        }
                    }
                }
            }else if(name == Constants.PROC_PHP_CGI)
            {
                // For php-cgi no file is read: the first ID the live process list yields is
                // returned, or -1 when none run.
                var proclist = ProccessHelper.GetProccessIDsByName(name);
                foreach(var proc in proclist)
                {
                    return proc;
                }
            }
            return -1;
        }
        /// <summary>
        /// True only when one process of this name has exactly ParentId as its ID and a different
        /// one of the same name has a parent named as the Apache constant.
        /// </summary>
        public static bool IsChildProcessActiveInMemory(string name,int ParentId)
        {
            Process[] processlist = Process.GetProcessesByName(name);
            bool result = false;
            try {
                if (processlist != null)
                {
                    if (processlist.Length >= 1)
                    {
                        var childFound = false;
                        var parentFound = false;
                        foreach (Process prc in processlist)
                        {
                            // GetParentProcessById throws when WMI no longer lists the process,
                            // for instance if it exited after the list was taken; that lands in
                            // the catch and gives false.
                            var parentProcess = GetParentProcessById(prc.Id);
                            if (parentProcess != null)
                            {
                                if (prc.Id == ParentId)
                                {
                                    childFound = true;
                                }
                                else if (parentProcess.ProcessName == Constants.PROC_APACHE)
                                {
                                    parentFound = true;
                                }
                            }else
                            {
                                if (prc.Id == ParentId)
                                {
                                    childFound = true;
                                }
                            }
                        }
                        if (parentFound && childFound)
                            result = true;
                    }
                }
                return result;
            }
            catch (Exception ex)
            {
                Debug.Write(ex.Message.ToString());
                return false;
            }
        }
        //return process id of a child 
        public static int GetChildProcessFromActiveMemory(string name,int ParentId)
        {
            // Returns the ID of the last process of this name whose parent is named as the Apache
            // constant, or -1; on an exception it returns whatever ID had been found before the
            // failure.
            Process[] processlist = Process.GetProcessesByName(name);
            var pid = -1;
            var foundChild = false;
            try
            {
                if (processlist != null)
                {
                    if(processlist.Length >=1)
                    {
                        foreach(Process prc in processlist)
                        {
                            var parentProcess = GetParentProcessById(prc.Id);
                            if(parentProcess!=null)
                            {
                                if(parentProcess.ProcessName == Constants.PROC_APACHE)
                                {
                                    foundChild = true;
                                    pid = prc.Id;
                                }
                            }
                        }
                    }
                }
                if(foundChild)
                {
                    return pid;
                }
                return -1;
            }
            catch (Exception ex)
            {
                Debug.Write(ex.Message.ToString());
                return pid;
            }
        }

        /// <summary>
        /// True when any process of this name runs, whoever started it.
        /// </summary>
        public static bool IsProcessActiveByNameInMemory(string name)
        {
            Process[] processlist = Process.GetProcessesByName(name);
            if (processlist != null)
            {
                if (processlist.Length >= 1)
                {
                    return true;
                }
            }
            return false;
        }
        //get exact active process by it's name
        public static bool IsProcessActiveByName(string name,bool checkParent = false,bool checkLatestProcID = true,string mysqldatadir = null)
        {
            try
            {
                long pid = 0;
                // With checkLatestProcID false, pid stays 0, so only a match on the child PID read
                // below can make the result true.
                if(checkLatestProcID)
                {
                    pid = GetLatestProcessID(name,false,mysqldatadir);
                    if (pid < 1)
                    {
                        return false;
                    }
                }
                
                Process[] processlist = Process.GetProcessesByName(name);
                bool result = false;
                if (processlist != null)
                {
                    if (processlist.Length >= 1)
                    {
                        //check if there is in our processes
                        if(name == Constants.PROC_MYSQL)
                        {
                            // MySQL counts as running only when a process of that name has the ID
                            // read from its PID file.
                            foreach (Process prc in processlist)
                            {
                                if (prc.Id == pid)
                                    result = true;
                            }
                        }else
                        {
                            var nonchild = false;
                            var child = false;
                            foreach (Process prc in processlist)
                            {
                                Process parentprocess = null;
                                if (checkParent)
                                {
                                    parentprocess = GetParentProcessById(prc.Id);
                                }
                                // Read again for every process in the loop. For Apache and nginx
                                // this is the same PID file as above, so childid equals pid when
                                // checkLatestProcID is true; for php-cgi it is the first live ID,
                                // so any running php-cgi process matches.
                                var childid = GetLatestProcessID(name, true);
                                if (parentprocess != null)
                                {
                                    // Both flags lead to the same true result, so checkParent only
                                    // decides which flag is set; it also adds a WMI lookup per
                                    // process, and a failed lookup ends in the catch and returns
                                    // false.
                                    if ((parentprocess.ProcessName == Constants.PROC_APACHE
                                        || parentprocess.ProcessName == Constants.PROC_NGINX) 
                                        && prc.Id == childid)
                                    {

                                        child = true;
                                    }
                                    else{ 
                                        if (prc.Id == pid)
                                        {

                                            nonchild = true;
                                        }
                                    }
                                }else
                                {
                                    if (prc.Id == childid)
                                    {

                                        child = true;
                                    }
                                    else
                                    {
                                        if (prc.Id == pid)
                                        {

                                            nonchild = true;
                                        }
                                    }
                                }

                            }
                            if (child || nonchild)
                                result = true;
                        }
                    }
                }
                return result;
            }
            catch (Exception ex)
            {
                Debug.Write(ex.Message.ToString());
                SimpleLogger.Add2LogDirectly("Error in IsProcessActiveByName.");
                // Every message returned for the exception is logged as its own entry.
                var Messages = FileManager.GetAllMessagesFromExceptionAndInnerException(ex);
                foreach(string message in Messages)
                {
                    SimpleLogger.Add2LogDirectly(message);
                }
                return false;
            }
        }

        public static Process GetParentProcessById(int pid)
        {
            // Asks WMI for the ParentProcessId recorded for pid; the ID is formatted straight into
            // the WQL text.
            String Query = String.Format("SELECT ParentProcessId FROM Win32_Process WHERE ProcessId = {0}", pid);
            using ManagementObjectSearcher Searcher = new ManagementObjectSearcher(@"root\CIMV2", Query);
            using ManagementObjectCollection Collection = Searcher.Get();
            using ManagementObjectCollection.ManagementObjectEnumerator Results = Collection.GetEnumerator();
                   
            if (Results.MoveNext()) 
            {
                ManagementBaseObject MgmtObject = Results.Current;
                // WMI reports ParentProcessId as an unsigned 32-bit value, so it is unboxed as
                // UInt32 before the cast to int.
                UInt32 ParentProcessId = (UInt32)MgmtObject["ParentProcessId"];

                try
                {
                    // If the parent has exited, GetProcessById throws and null is returned; if its
                    // ID has since been reused, the process returned is whichever one now holds
                    // that ID.
                    return Process.GetProcessById((int)ParentProcessId);
                }catch (Exception ex)
                {
                    Debug.Write(ex.Message.ToString());
                    return null;
                }
            }else
            {
                // No WMI row means the process itself is gone; the shown callers all run this
                // inside try blocks that turn it into false or -1.
                throw new Exception("Problem with getting process parent.");
            }
        }

        //get exact active process by it's name
        public static bool IsProcessActiveByNameAndPort(string name,int port, string mysqldatadir)
        {
            try
            {
                var pid = GetLatestProcessID(name,false,mysqldatadir);
                if (pid < 1)
                {
                    return false;
                }
                Process[] processlist = Process.GetProcessesByName(name);
                bool result = false;
                if (processlist != null)
                {
                    if (processlist.Length >= 1)
                    {
                        //check if there is in our processes
                        foreach (Process prc in processlist)
                        {
                            if (prc.Id == pid)
                            {
                                if(NetworkHelper.CheckIfLocalPortIsOpen(port))
                                {
                                    result = true;
                                }
                            }
                        }
                    }
                }
                return result;
            }
            catch (Exception ex)
            {
                Debug.Write(ex.Message.ToString());
                return false;
            }
        }
        private static int GetProccessID(string proccess)
        {
            return 0;
        }


        /// <summary>
        /// Returns every live process ID with this name, or an empty collection when none run.
        /// </summary>
        public static ICollection<int> GetProccessIDsByName(string name)
        {
            ICollection<int> result = new List<int>();
            Process[] processlist = Process.GetProcessesByName(name);
            if (processlist != null)
            {
                if (processlist.Length >= 1)
                {
                    //check if there is in our processes
                    foreach (Process prc in processlist)
                    {
                        result.Add(prc.Id);
                    }
                }
            }
            return result;
        }

        public static bool IsProcessActive(long pid)
        {
            try
            {
                // GetProcessById throws for an ID with no running process, which gives false; an
                // ID reused by another program still gives true.
                Process process = Process.GetProcessById((int)pid);
                if (process != null)
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                Debug.Write(ex.Message.ToString());
                //if exception occurs it's not active
            }
            return false;
        }

        /// <summary>
        /// Kills only the process that has both this name and this ID; returns true even when none
        /// matched, and false only when something throws, such as Kill being refused.
        /// </summary>
        public static bool KillProcess(string name,long pid)
        {
            try
            {
                Process[] processlist = Process.GetProcessesByName(name);
                if (processlist != null)
                {
                    if (processlist.Length >= 1)
                    {
                        //check if there is in our processes
                        foreach (Process prc in processlist)
                        {
                            if (prc.Id == pid)
                            {
                                prc.Kill();
                            }
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Debug.Write(ex.Message.ToString());
                return false;
            }
        }

        /// <summary>
        /// Depth-first: each child found through WMI by ParentProcessID is killed, together with
        /// its own children, before this process itself.
        /// </summary>
        public static void KillProcessAndChildren (int pid)
        { 
            using ManagementObjectSearcher searcher = new ManagementObjectSearcher
          ("Select * From Win32_Process Where ParentProcessID=" + pid);
            using ManagementObjectCollection moc = searcher.Get();
            foreach (ManagementObject mo in moc)
            {
                KillProcessAndChildren(Convert.ToInt32(mo["ProcessID"]));
            }
            try
            {
                Process proc = Process.GetProcessById(pid);
                proc.Kill();
            }
            catch (ArgumentException)
            {
                // Process already exited.
            }catch (Exception ex)
            {
                  // Errors other than a missing process only reach debug output, so callers get no
                  // sign that a kill failed.
                  Debug.WriteLine(ex.Message.ToString());
            }
        }
    }
}
