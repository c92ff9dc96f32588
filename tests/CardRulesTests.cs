/*
 * xUnit builds a new instance for each test, so each test works on its own copy of cards.json in a
 * temporary file, removed in Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using InterfaceService.Services;
using Xunit;
using ZENRETIA2.Shared;

namespace CardAdmin.Tests
{
    /// <summary>
    /// The rules the page rests on: ban-list parsing, and the card service's catalogues over a
    /// temporary copy of the shipped data file.
    /// </summary>
    public class CardRulesTests : IDisposable
    {
        /// <summary>
        /// GetTempFileName creates an empty file, which the constructor then overwrites with the
        /// copy.
        /// </summary>
        private readonly string _dataFile = Path.GetTempFileName();

        private readonly CardService _cardService;

        public CardRulesTests()
        {
            File.Copy(Path.Combine(AppContext.BaseDirectory, "cards.json"), _dataFile, true);
            _cardService = new CardService(_dataFile);
        }

        public void Dispose()
        {
            File.Delete(_dataFile);
        }

        [Fact]
        public void BanListEntriesAreTrimmedAndEmptyOnesSkipped()
        {
            // Splitting on ';' drops "" and " " once trimmed, leaving "TCG : Limited" and
            // "OCG:Semi-Limited"; each is then split at its first ':' and both halves trimmed.
            var banList = CardExtension.GenerateBanListInfo(new Card { BanList = " TCG : Limited ;; ;OCG:Semi-Limited;" });

            Assert.Equal(new[] { "TCG=Limited", "OCG=Semi-Limited" }, banList.Select(ban => ban.Name + "=" + ban.Value));
            // A null BanList parses to no entries.
            Assert.Empty(CardExtension.GenerateBanListInfo(new Card()));
        }

        [Fact]
        public async Task EachCatalogueKeepsItsOwnCardsAndIds()
        {
            await _cardService.AddNewRushCard(new Card { Name = "Rush Golem" });
            await _cardService.AddNewCard(new Card { Name = "Ash Golem" });

            // Ids follow Add's max-plus-one rule, so 3 and 5 mean the shipped file's highest Rush
            // Duel id is 2 and its highest regular id is 4.
            Assert.Equal(3, (await _cardService.GetSingleRushCard("RUSH GOLEM")).CardId);
            Assert.Equal(5, (await _cardService.GetSingleCard("ash golem")).CardId);
            Assert.Null(await _cardService.GetSingleCard("Rush Golem"));
            Assert.Equal(new[] { "Rush Golem" }, (await _cardService.SearchRushCardSuggestion("GOLEM")).Select(suggestion => suggestion.Name));
            // AddNewCard stores no suggestion, and no shipped suggestion contains "golem".
            Assert.Empty(await _cardService.SearchCardSuggestion("golem"));
        }

        [Fact]
        public async Task UpdatingACardThatIsNotStoredThrowsAndChangesNothing()
        {
            var before = File.ReadAllText(_dataFile);

            await Assert.ThrowsAsync<KeyNotFoundException>(() => _cardService.UpdateRushCard(new Card { CardId = 4, Name = "Ghost" }));

            // Replace threw inside Change before the write, so the file text is unchanged.
            Assert.Equal(before, File.ReadAllText(_dataFile));
        }
    }
}
