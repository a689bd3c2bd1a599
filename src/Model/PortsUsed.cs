/*
 * Plain record of an application's type and name with its current port and a new port. Nothing
 * checks that the two ports differ or are valid.
 */
namespace BRADEZO.Model
{   
    public class PortsUsed
    {
        private AppType _typeApp;
        public AppType typeApp
        {
            get { return _typeApp; }
            set { _typeApp = value; }
        }

        private string _name;
        public string name
        {
            get { return _name; }
            set { _name = value; }
        }

        private int _port;
        public int port
        {
            get { return _port; }
            set { _port = value; }
        }

        private int _portNew;
        public int portNew
        {
            get { return _portNew; }
            set { _portNew = value; }
        }
    }
}
