/*
 * Five independent boolean flags, one per named PHP cache extension, with no behavior.
 */
namespace BRADEZO.Model
{
    public class AvailableCacheTypes
    {
        public bool apc { get; set; }
        public bool eAccelerator { get; set; }
        public bool xCache { get; set; }
        public bool OPcache { get; set; }
        public bool apcu { get; set; }
    }
} // end namespace
