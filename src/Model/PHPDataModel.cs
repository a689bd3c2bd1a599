/*
 * Data classes for PHP selection. ModelPHPdata pairs the selected version and cache ids with
 * collections of available PHPVersion and PHPCacheVersions entries, and the two smaller classes
 * describe single cache entries. Only the two id properties of ModelPHPdata raise PropertyChanged,
 * while its collections and every property of the cache classes use plain setters.
 */
using System.ComponentModel;
using System.Collections.ObjectModel;

namespace BRADEZO.Model
{
    /// <summary>
    /// Class to hold PHP data for ModelData
    /// </summary>
    public class ModelPHPdata : INotifyPropertyChanged
    {
        private int _PHPCacheID;
        /// <summary>
        /// Not checked against phpCaches, so any int is kept and announced.
        /// </summary>
        public int PHPCacheID
        {
            get
            {
                return _PHPCacheID;
            }
            set
            {
                _PHPCacheID = value;
                OnPropertyChanged("PHPCacheID");
            }
        }

        private int _PHPVersionID;
        public int PHPVersionID
        {
            get
            {
                return _PHPVersionID;
            }
            set
            {
                _PHPVersionID = value;
                OnPropertyChanged("PHPVersionID");
            }
        }

        private ObservableCollection<PHPVersion> _phpVersions;
        /// <summary>
        /// Created empty in the constructor, but the setter accepts any value, including null, and
        /// raises nothing. Adding items raises only the collection's own events.
        /// </summary>
        public ObservableCollection<PHPVersion> phpVersions
        {
            get { return _phpVersions; }
            set { _phpVersions = value; }
        }

        private ObservableCollection<PHPCacheVersions> _phpCaches;
        public ObservableCollection<PHPCacheVersions> phpCaches
        {
            get { return _phpCaches; }
            set { _phpCaches = value; }
        }

        public ModelPHPdata()
        {
            phpVersions = new ObservableCollection<PHPVersion>();
            phpCaches = new ObservableCollection<PHPCacheVersions>();                   
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
    }

    /// <summary>
    /// Class to hold PHP Cache versions (XDebug, XCache..)
    /// </summary>
    public class PHPCacheSingle
    {
        /// <summary>
        /// Holds only a name, with no id, module or zendextension.
        /// </summary>
        private string _name;
        public string name
        {
            get { return _name; }
            set { _name = value; }
        }
    }

    /// <summary>
    /// Class to hold PHP Cache versions (XDebug, XCache..)
    /// </summary>
    public class PHPCacheVersions
    {        
        private long _id;
        /// <summary>
        /// None of these properties notify, so edits made after an entry is bound to a view are not
        /// pushed to that view.
        /// </summary>
        public long id
        {
            get { return _id; }
            set { _id = value; }
        }

        private string _name;
        public string name
        {
            get { return _name; }
            set { _name = value; }
        }

        private string _module;
        public string module
        {
            get { return _module; }
            set { _module = value; }
        }

        private bool _zendextension;
        public bool zendextension
        {
            get { return _zendextension; }
            set { _zendextension = value; }
        }
    }
}
