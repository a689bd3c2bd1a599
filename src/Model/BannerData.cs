/*
 * Nested data shape for banner content: a current version, click links under de and en with
 * current and obsolete variants, and an optional poll with yes/no actions and per-language
 * question images.
 */
using System.Xml.Serialization;

namespace BRADEZO.Model
{
    public class BannerData
    {
        public string currentVersion { get; set; }
        public BannerClickLinkLanguage de { get; set; }
        public BannerClickLinkLanguage en { get; set; }
        /// <summary>
        /// hasPoll is separate from poll and pollID, and nothing here keeps them consistent; poll
        /// stays null unless assigned, whatever hasPoll says.
        /// </summary>
        public bool hasPoll { get; set; }
        public int pollID { get; set; }
        public BannerPollData poll { get; set; }
    }

    public class BannerPollData
    {
        public string actionYes { get; set; }
        public string actionNo { get; set; }
        public BannerImageUrls de { get; set; }
        public BannerImageUrls en { get; set; }
    }

    public class BannerImageUrls
    {
        public string questionImageUrl { get; set; }
    }

    public class BannerClickLink
    {
        public string actionLower { get; set; }
        public string actionTop { get; set; }
        public string imageUrl { get; set; }
    }

    public class BannerClickLinkLanguage
    {
        public BannerClickLink current { get; set; }

        public BannerClickLink obsolete { get; set; }

    }
}
