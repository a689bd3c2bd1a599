/*
 * Bindable navigation state: back and forward flags and a URL, each raising PropertyChanged with
 * its property name whenever set, even to the same value.
 */
using System.ComponentModel;

namespace BRADEZO.Model
{
    public class BrowserControl : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Backing fields are public, so writing _GoForward, _GoBack or _Url directly changes the
        /// value without notifying bound views.
        /// </summary>
        public bool _GoForward;
        public bool GoForward { get { return this._GoForward; } set { this._GoForward = value; OnPropertyChanged("GoForward"); } }

        public bool _GoBack;
        public bool GoBack { get { return this._GoBack; } set { this._GoBack = value; OnPropertyChanged("GoBack"); } }

        public string _Url;
        public string Url { get { return this._Url; } set { this._Url = value; OnPropertyChanged("Url"); } }

        protected void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
