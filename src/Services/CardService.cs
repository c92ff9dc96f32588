/*
 * Nothing is held in memory between calls. Each getter deserializes the whole file afresh and
 * hands back new objects, so editing them changes nothing stored. Each add or update goes through
 * Change, which reads, applies one edit and serializes the whole document back. Regular and Rush
 * Duel cards live in separate lists with their own CardId sequences.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using ZENRETIA2.Shared;

namespace InterfaceService.Services
{
    /// <summary>
    /// Both catalogues, the suggestions, the dropdown lists and the ban statuses, kept in one JSON
    /// file. Every call reads the file, and every add or update writes it back.
    /// </summary>
    public class CardService : ICardService, ICardSuggestionService
    {
        /// <summary>
        /// The file's root object; every list starts empty, so a key missing from the file reads as
        /// an empty list, not null.
        /// </summary>
        public class CardData
        {
            public List<Card> Cards { get; set; } = new List<Card>();
            public List<Card> RushCards { get; set; } = new List<Card>();
            public List<CardSuggestion> Suggestions { get; set; } = new List<CardSuggestion>();
            public ManageCardModel ManageCardModel { get; set; } = new ManageCardModel();
            public List<BanListInfo> BanStatuses { get; set; } = new List<BanListInfo>();
        }

        /// <summary>
        /// Null properties are left out on writing, so a card with no ByteArray stores no such key;
        /// reading uses the default case-sensitive property names.
        /// </summary>
        private static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions
        {
            WriteIndented = true,
            DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull
        };

        private readonly string _dataFile;

        /// <summary>
        /// One lock per instance; Program registers a single CardService under both interfaces, so
        /// searches and edits share it.
        /// </summary>
        private readonly object _fileLock = new object();

        public CardService(string dataFile)
        {
            _dataFile = dataFile;
        }

        private CardData Read()
        {
            lock (_fileLock)
            {
                // The lock keeps a read from seeing a file that Change is half-way through
                // writing; a missing or malformed file throws here.
                return JsonSerializer.Deserialize<CardData>(File.ReadAllText(_dataFile), JsonOptions);
            }
        }

        /// <summary>
        /// Reads, changes and writes the file under one lock, so that two saves never lose one
        /// another's change.
        /// </summary>
        private void Change(Action<CardData> change)
        {
            // Monitor locks are reentrant, so the lock taken again inside Read does not block this
            // thread.
            lock (_fileLock)
            {
                var data = Read();
                // If change throws, as Replace does for an unknown CardId, the write below never
                // runs and the file stays as it was.
                change(data);
                File.WriteAllText(_dataFile, JsonSerializer.Serialize(data, JsonOptions));
            }
        }

        public Task<ManageCardModel> GetManageCardModel()
        {
            return Task.FromResult(Read().ManageCardModel);
        }

        public List<BanListInfo> GetDuelLinksBanList()
        {
            return Read().BanStatuses;
        }

        public Task<string> CreateToken()
        {
            // 32 random bytes become a 64-character upper-case hex string.
            return Task.FromResult(Convert.ToHexString(RandomNumberGenerator.GetBytes(32)));
        }

        public Task<Card> GetSingleCard(string name)
        {
            // No match gives a null card, not an exception.
            return Task.FromResult(FindByName(Read().Cards, name));
        }

        public Task<Card> GetSingleRushCard(string name)
        {
            return Task.FromResult(FindByName(Read().RushCards, name));
        }

        public Task AddNewCard(Card card)
        {
            // Add sets CardId on the caller's own object, so the passed card carries its new id
            // afterwards.
            Change(data => Add(data.Cards, card));
            return Task.CompletedTask;
        }

        public Task AddNewRushCard(Card card)
        {
            Change(data => Add(data.RushCards, card));
            return Task.CompletedTask;
        }

        public Task UpdateCard(Card card)
        {
            // The stored entry is swapped whole, so any field left unset on the passed card is
            // stored unset.
            Change(data => Replace(data.Cards, card));
            return Task.CompletedTask;
        }

        public Task UpdateRushCard(Card card)
        {
            Change(data => Replace(data.RushCards, card));
            return Task.CompletedTask;
        }

        public Task AddNewCardSuggestion(CardSuggestion cardSuggestion)
        {
            // No check for an existing name: adding the same name twice stores two entries.
            Change(data => data.Suggestions.Add(cardSuggestion));
            return Task.CompletedTask;
        }

        public Task<List<CardSuggestion>> SearchCardSuggestion(string filter)
        {
            // An empty filter matches every named suggestion, since each string contains the empty
            // string.
            return Task.FromResult(Read().Suggestions.Where(suggestion => Holds(suggestion.Name, filter)).ToList());
        }

        /// <summary>
        /// Nothing stores a Rush Duel suggestion, so the Rush Duel cards' own names are searched.
        /// </summary>
        public Task<List<CardSuggestion>> SearchRushCardSuggestion(string filter)
        {
            return Task.FromResult(Read().RushCards
                .Where(card => Holds(card.Name, filter))
                .Select(card => new CardSuggestion { Name = card.Name, Type = card.Type, NameVietSub = card.NameVietSub })
                .ToList());
        }

        private static bool Holds(string name, string filter)
        {
            // Entries with a null name never match.
            return name != null && name.Contains(filter, StringComparison.OrdinalIgnoreCase);
        }

        private static Card FindByName(List<Card> cards, string name)
        {
            return cards.FirstOrDefault(card => string.Equals(card.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        private static void Add(List<Card> cards, Card card)
        {
            // One past the highest stored id, not the count: ids 1, 2 and 4 give 5; an empty list
            // gives 1.
            card.CardId = cards.Count == 0 ? 1 : cards.Max(stored => stored.CardId) + 1;
            cards.Add(card);
        }

        private static void Replace(List<Card> cards, Card card)
        {
            var index = cards.FindIndex(stored => stored.CardId == card.CardId);
            if (index < 0)
            {
                throw new KeyNotFoundException("No card has CardId " + card.CardId + ".");
            }
            cards[index] = card;
        }
    }
}
