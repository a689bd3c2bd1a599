using BRADEZO.Interfaces;
using BRADEZO.Model;
using System;
using System.Collections.Generic;
using static BRADEZO.Utility.ServiceHelper;

namespace BRADEZO.Utility
{
    /// <summary>
    /// Runs nginx with PHP in FastCGI mode; nginx-side settings come from the fixed nginx.conf
    /// under the stack folder.
    /// </summary>
    public class NginxWebServer : BaseWebServer, IWebServer
    {
        private int port;

        public NginxWebServer(string host, int nginxport,int phpcgiport, string phpversion,string confpath)
        {
            this.PhpHost = host;
            this.port = nginxport;
            this.PhpCGIPort = phpcgiport;
            this.PhpVersion = phpversion;
            this.PhpConf = confpath;
        }
        public int GetPort()
        {
            return this.port;
        }
        public string GetName()
        {
            return Constants.nginx_app;
        }
        public bool IsRunning()
        {
            // Counts as running only when both nginx and php-cgi are found, so a lone survivor of
            // either lets StartProcesses launch both again.
            if (ProccessHelper.IsProcessActiveByName(Constants.PROC_NGINX)&&ProccessHelper.IsProcessActiveByName(Constants.PROC_PHP_CGI))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public void StartProcesses()
        {
            if (this.IsRunning() == false)
            {
                try
                {
                    string PHPCommand = "bin\\php\\" + this.PhpVersion + "\\php-cgi.exe";
                    // php-cgi listens with -b on PhpHost:PhpCGIPort; nginx.conf has to point at
                    // that same address. The php.ini path is quoted, as it may hold spaces.
                    string PHPArgs = string.Format(" -b {0}:{1}", this.PhpHost, this.PhpCGIPort) + " -c \"" + this.PhpConf + "\"";
                    // PHP is started before nginx so the FastCGI backend exists when nginx begins
                    // serving.
                    ProcessStartHelper.DoShellExecuteCommandProcessIDBlockUI(Settings.GetBaseBridatiaPath(), PHPCommand, PHPArgs, null);
                    // nginx is given its conf path quoted, with forward slashes, and its own folder
                    // as working directory, where it resolves relative paths.
                    ProcessStartHelper.DoShellExecuteCommandProcessIDBlockUI(Settings.GetBaseBridatiaPath(), "bin\\nginx\\nginx.exe", " -c \"" + FileManager.ChangeBackSlashToSlash(Settings.GetBaseBridatiaPath() + Constants.mainconfPath + "nginx/nginx.conf\""), Settings.GetBaseBridatiaPath() + "bin\\nginx\\");
                    this.OperationSuccess();
                }catch(Exception exc)
                {
                    this.OperationException(exc);
                }
            }
            else
            {
                // Already running counts as started, so the queued next operation still runs.
                this.OperationSuccess();
            }
        }

        private void errorquesthandler(Exception e)
        {
            
        }
        private void resultquesthandler(string result)
        {
            
        }
        private void resultWithProcId (int ProcID)
        {
             
        }

        public void StopProcesses()
        {
            try
            {
                // Stop is sent through nginx -s stop using the same conf as at start, so nginx
                // finds its own pid file.
                ProcessStartHelper.DoShellExecuteCommandProcessIDBlockUI(Settings.GetBaseBridatiaPath(), "bin\\nginx\\nginx.exe", " -s stop -c \"" + FileManager.ChangeBackSlashToSlash(Settings.GetBaseBridatiaPath() + Constants.mainconfPath + "nginx/nginx.conf\""), Settings.GetBaseBridatiaPath() + "bin\\nginx\\");

                // Every php-cgi process on the machine is killed with its children, not only the
                // one this class started.
                ICollection<int > procidlist = ProccessHelper.GetProccessIDsByName(Constants.PROC_PHP_CGI);
                foreach(int id in procidlist)
                {
                    ProccessHelper.KillProcessAndChildren(id);
                }
                this.OperationSuccess();
            }
            catch (Exception exc)
            {
                this.OperationException(exc);
            }
        }


        /// <summary>
        /// After success, or a start that finds the server already running, the next queued
        /// operation is started; a failed or throwing start never runs it.
        /// </summary>
        public void OperationSuccess()
        {
            StartNextOperation();
        }
        public void OperationFailed()
        {
        }
        public void OperationException(Exception exc)
        {
            SimpleLogger.Add2LogDirectlyException(exc);
        }


        /// <summary>
        /// Only one follow-up is kept; a later call replaces the earlier one.
        /// </summary>
        public void SetNextProgramEntity(HandleRequest request)
        {
            this.request = request;
        }
        public void StartNextOperation()
        {
            this.request?.Invoke();
        }
    }
}
