/*
 * Plain data classes with no logic, serialized by CardService to and from its JSON file and bound
 * by the page.
 */
using System.Collections.Generic;

namespace ZENRETIA2.Shared
{
    /// <summary>
    /// One card of either catalogue. ByteArray and ContentType hold an uploaded image, stored with
    /// the card as they are.
    /// </summary>
    public class Card
    {
        /// <summary>
        /// Unique only within its own catalogue: a regular and a Rush Duel card may both have id 1.
        /// CardService.Add assigns it and Replace finds the card to overwrite by it.
        /// </summary>
        public int CardId { get; set; }
        /// <summary>
        /// GetSingleCard matches it ignoring case.
        /// </summary>
        public string Name { get; set; }
        public string NameVietSub { get; set; }
        /// <summary>
        /// CardExtension.IsLink reads any Type containing "Link" as a Link monster.
        /// </summary>
        public string Type { get; set; }
        public string Race { get; set; }
        public string Attribute { get; set; }
        public string Archetype { get; set; }
        public int Level { get; set; }
        public int Scale { get; set; }
        public int ATK { get; set; }
        public int MaxATK { get; set; }
        public int DEF { get; set; }
        public int ViewCount { get; set; }
        public string Description { get; set; }
        public string DescriptionVietSub { get; set; }
        public string Action { get; set; }
        /// <summary>
        /// Each parsed entry becomes one ban button on the card panel, in the order written.
        /// </summary>
        public string BanList { get; set; }
        public string BanDuelLink { get; set; }
        public string BanMasterDuel { get; set; }
        public string RarityDuelLink { get; set; }
        public string RarityMasterDuel { get; set; }
        /// <summary>
        /// A path that GetCDNLink appends to the storage root, e.g. "Cards/3.webp".
        /// </summary>
        public string Image { get; set; }
        public string Card_Image_Url { get; set; }
        public string ContentType { get; set; }
        public byte[] ByteArray { get; set; }
        public bool IsTCG { get; set; }
        public bool IsOCG { get; set; }
        public bool IsDuelLink { get; set; }
        public bool IsMasterDuel { get; set; }
        public bool IsTech { get; set; }
        public bool IsFloodGate { get; set; }
        public bool IsHandTrap { get; set; }
    }

    public class Search
    {
        /// <summary>
        /// Bound to the page's search form; the page tests set it directly before submitting.
        /// </summary>
        public string SearchString { get; set; }
    }

    public class CardSuggestion
    {
        /// <summary>
        /// The only field searched; Rush Duel suggestions are built from the cards themselves
        /// rather than stored.
        /// </summary>
        public string Name { get; set; }
        public string Type { get; set; }
        public string NameVietSub { get; set; }
    }

    /// <summary>
    /// A ban-list entry or ban status: Name is shown, Value is stored.
    /// </summary>
    public class BanListInfo
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }

    /// <summary>
    /// A dropdown option: Name is shown, Value is stored.
    /// </summary>
    public class SelectDropDown
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }

    public class ManageCardModel
    {
        /// <summary>
        /// Filled from the file's ManageCardModel object to feed the page's dropdowns.
        /// </summary>
        public List<SelectDropDown> TypeList { get; set; } = new List<SelectDropDown>();
        public List<SelectDropDown> RaceList { get; set; } = new List<SelectDropDown>();
        public List<SelectDropDown> ArchetypeList { get; set; } = new List<SelectDropDown>();
        public List<SelectDropDown> AttributeList { get; set; } = new List<SelectDropDown>();
    }
}
