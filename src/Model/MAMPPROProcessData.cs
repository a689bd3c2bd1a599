/*
 * Plain holder for a port number and a password string, with no validation, defaults or change
 * notification.
 */
namespace BRADEZO.Model
{
    public class MAMPPROProcessData
    {
        private int _port;
        public int port
        {
            get { return _port; }
            set { _port = value; }
        }

        private string _mysqlpass;
        public string mysqlpass
        {
            get { return _mysqlpass; }
            set { _mysqlpass = value; }
        }
    }
}
