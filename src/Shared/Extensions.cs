using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace ZENRETIA2.Shared
{
    public static class CardExtension
    {
        /// <summary>
        /// A Link monster's type holds "Link", e.g. "Link Monster".
        /// </summary>
        public static bool IsLink(string type)
        {
            return type != null && type.Contains("Link");
        }

        /// <summary>
        /// Reads card.BanList, written "TCG:Limited;OCG:Semi-Limited": list name, colon, status,
        /// entries split by ';'. Blanks are trimmed and empty entries skipped.
        /// </summary>
        public static List<BanListInfo> GenerateBanListInfo(Card card)
        {
            return (card.BanList ?? string.Empty)
                .Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                .Select(entry => entry.Split(':', 2, StringSplitOptions.TrimEntries))
                .Select(parts => new BanListInfo { Name = parts[0], Value = parts.Length > 1 ? parts[1] : string.Empty })
                .ToList();
        }
    }

    public static class ImageExtension
    {
        private const string CDNRoot = "https://assets.example/storage/";

        public static string GetCDNLink(string image)
        {
            return CDNRoot + image;
        }
    }

    public static class NameUltilities
    {
        /// <summary>
        /// The catalogue spelling of a typed or picked name: trimmed, with every inner run of white
        /// space made one space.
        /// </summary>
        public static string FixName(string name)
        {
            return Regex.Replace(name.Trim(), @"\s+", " ");
        }
    }
}
