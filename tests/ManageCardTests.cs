/*
 * Drives the rendered ManageCard page through bUnit as a user would: clicking buttons by their
 * text, raising the Radzen autocomplete's callbacks, submitting the search form and changing
 * inputs. It then checks both the markup and the JSON written to the per-test data file. Loose JS
 * interop records every browser call, so tests can verify which script functions the page invoked.
 * Each test starts on a page that has finished loading.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using AngleSharp.Dom;
using Bunit;
using InterfaceService.Services;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.DependencyInjection;
using Radzen;
using Radzen.Blazor;
using Xunit;
using ZENRETIA2.Shared;
using ManageCardPage = ManageCard.ManageCard;

namespace CardAdmin.Tests
{
    /// <summary>
    /// One test for each thing the page does, each through ManageCard with the services the
    /// program registers, over a temporary copy of the shipped data file.
    /// </summary>
    public class ManageCardTests : BunitContext
    {
        /// <summary>
        /// Each test instance gets its own copy, so saves in one test never reach another.
        /// </summary>
        private readonly string _dataFile = Path.GetTempFileName();

        private readonly IRenderedComponent<ManageCardPage> _page;

        /// <summary>
        /// Read straight after Render, before the waits below, while the loading overlay is still
        /// up.
        /// </summary>
        private readonly bool _preloaderShownWhileLoading;

        public ManageCardTests()
        {
            File.Copy(Path.Combine(AppContext.BaseDirectory, "cards.json"), _dataFile, true);
            // Loose mode answers any JS call with a default result instead of throwing, so calls
            // such as activateScrollNav and AddingSuccess need no setup yet are still recorded.
            JSInterop.Mode = JSRuntimeMode.Loose;
            Services.AddRadzenComponents();
            // The same registration the app uses, pointed at the temporary file.
            Program.AddCardServices(Services, _dataFile);
            _page = Render<ManageCardPage>();
            _preloaderShownWhileLoading = _page.FindAll(".loading-page .preloader").Count == 1;
            // GetData runs twice, from LoadingPage and after the first render; the second is
            // followed by activateScrollNav, which renders nothing.
            SpinWait.SpinUntil(() => JSInterop.Invocations.Any(invocation => invocation.Identifier == "activateScrollNav"), TimeSpan.FromSeconds(10));
            // Waits until LoadingPage has dropped its overlay, so every test starts with the lists
            // loaded.
            _page.WaitForAssertion(() => Assert.Empty(_page.FindAll(".loading-page")));
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            File.Delete(_dataFile);
        }

        private ManageCardPage Page => _page.Instance;

        /// <summary>
        /// Deserialized fresh on each use, so it shows what the last save actually wrote.
        /// </summary>
        private CardService.CardData Stored => JsonSerializer.Deserialize<CardService.CardData>(File.ReadAllText(_dataFile));

        /// <summary>
        /// The first button whose text contains the words; a substring match, so markup order
        /// decides between similar labels.
        /// </summary>
        private IElement Button(string text) => _page.FindAll("button").First(button => button.TextContent.Contains(text));

        private Task Click(string text) => Button(text).ClickAsync(new MouseEventArgs());

        private IRenderedComponent<RadzenAutoComplete> SearchBox => _page.FindComponent<RadzenAutoComplete>();

        /// <summary>
        /// Raises the autocomplete's LoadData callback as typing would, on the renderer's
        /// dispatcher so the page can re-render.
        /// </summary>
        private Task Type(string filter) => _page.InvokeAsync(() => SearchBox.Instance.LoadData.InvokeAsync(new LoadDataArgs { Filter = filter }));

        /// <summary>
        /// Raises the autocomplete's Change callback with the raw text, as picking an item would.
        /// </summary>
        private Task Pick(string name) => _page.InvokeAsync(() => SearchBox.Instance.Change.InvokeAsync(name));

        private Task SearchFor(string name)
        {
            // The bound model is set directly instead of typing, then the page's first form is
            // submitted.
            Page.search.SearchString = name;
            return _page.Find("form").SubmitAsync();
        }

        private Task SelectCatalogue(string text) => _page.Find(".rz-selectbar").Children.First(item => item.TextContent.Contains(text)).ClickAsync(new MouseEventArgs());

        private IElement InputAfter(string label)
        {
            // For "MaxATK": the last row whose whole text is that label, then the first input or
            // textarea in the following sibling, or that sibling itself if it holds none.
            var next = _page.FindAll(".row").Last(row => row.TextContent.Trim() == label).NextElementSibling;
            return next.QuerySelector("input, textarea") ?? next;
        }

        [Fact]
        public void OpenThePageLoadsTheListsAndActivatesTheScrollNav()
        {
            var data = Stored;
            Assert.True(_preloaderShownWhileLoading);
            Assert.NotEmpty(_page.FindAll("header"));
            Assert.NotEmpty(_page.FindAll("aside a[href='/']"));
            // Type values are compared in order; the other lists only by count.
            Assert.Equal(data.ManageCardModel.TypeList.Select(type => type.Value), Page.TypeList.Select(type => type.Value));
            Assert.Equal(data.ManageCardModel.RaceList.Count, Page.RaceList.Count);
            Assert.Equal(data.ManageCardModel.AttributeList.Count, Page.AttributeList.Count);
            Assert.Equal(data.ManageCardModel.ArchetypeList.Count, Page.ArchetypeList.Count);
            Assert.Equal(data.BanStatuses.Select(ban => ban.Name), Page.banList.Select(ban => ban.Name));
            // A fixed list of five rarities whose first value is empty.
            Assert.Equal(new[] { "", "N", "R", "SR", "UR" }, Page.RarityList.Select(rarity => rarity.Value));
            JSInterop.VerifyInvoke("activateScrollNav");
        }

        [Fact]
        public async Task GetTokenShowsItAndCopiesItToTheClipboard()
        {
            await Click("Lấy Token");

            // The token sits in a read-only input; CreateToken makes it 64 hex characters.
            var token = _page.Find("input[readonly]").GetAttribute("value");
            Assert.False(string.IsNullOrEmpty(token));
            Assert.Equal(token, JSInterop.VerifyInvoke("navigator.clipboard.writeText").Arguments[0]);
        }

        [Fact]
        public async Task TypingListsTheMatchingCardsAndABlankBoxFetchesNothing()
        {
            // Upper case still matches, since Holds ignores case; only one shipped suggestion
            // contains "flame".
            await Type("FLAME");
            Assert.Equal(new[] { "Blue Flame Swordsman" }, Page.suggestion.Select(suggestion => suggestion.Name));

            // The list still holds the earlier result, so a blank box triggered no search.
            await Type("   ");
            Assert.Equal(new[] { "Blue Flame Swordsman" }, Page.suggestion.Select(suggestion => suggestion.Name));
        }

        [Fact]
        public async Task PickingASuggestionLoadsTheCardAndLeavesCreateMode()
        {
            await Click("Create New Card");

            // FixName would turn this into "circuit link dragon", which GetSingleCard matches
            // ignoring case.
            await Pick("  circuit   link dragon ");

            Assert.Equal(3, Page.currentItem.CardId);
            Assert.False(Page.isCreateNewCard);
            Assert.Equal("Circuit Link Dragon", _page.Find("h5.h2").TextContent);
        }

        [Fact]
        public async Task SearchButtonLoadsTheTypedCardAndHidesThePanelForAnUnknownName()
        {
            await SearchFor("forbidden storm");
            Assert.Equal("Forbidden Storm", _page.Find("h5.h2").TextContent);

            await SearchFor("No Such Card");
            // GetSingleCard found nothing, so currentItem is null and the panel's heading is gone.
            Assert.Null(Page.currentItem);
            Assert.Empty(_page.FindAll("h5.h2"));
        }

        [Fact]
        public async Task SearchButtonLooksInTheRushDuelCatalogueWhenItIsSelected()
        {
            await SelectCatalogue("Rush Duel");

            // GetSingleCard never finds a Rush Duel card, so this hit shows the lookup went to the
            // Rush Duel list.
            await SearchFor("rush thunder beast");

            Assert.Equal("Rush Thunder Beast", _page.Find("h5.h2").TextContent);
        }

        [Fact]
        public async Task SearchButtonLeavesCreateMode()
        {
            await Click("Create New Card");
            // Create mode ends even when the search finds nothing, and the create form's Name
            // input goes.
            await SearchFor("No Such Card");
            Assert.False(Page.isCreateNewCard);
            Assert.Empty(_page.FindAll("input[placeholder=Name]"));

            await Click("Create New Card");
            await SearchFor("Forbidden Storm");
            Assert.False(Page.isCreateNewCard);
            Assert.Equal("Forbidden Storm", _page.Find("h5.h2").TextContent);
        }

        [Fact]
        public async Task TheCardPanelShowsEachKindOfCard()
        {
            await Pick("Circuit Link Dragon");
            Assert.Contains("Link-3", _page.Find(".card-body h4").TextContent);
            // GetCDNLink puts the storage root in front of the card's Image value.
            Assert.Equal("https://assets.example/storage/Cards/3.webp", _page.Find("img.card-img").GetAttribute("src"));
            Assert.DoesNotContain("DEF:", _page.Markup);

            await Pick("Starlight Pendulum Mage");
            Assert.Equal(new[] { "7", "4" }, _page.FindAll(".card-body h4").Select(h4 => h4.TextContent.Trim()));
            Assert.Contains("Tộc:", _page.Markup);

            await Pick("Forbidden Storm");
            // This card shows no h4 line; its ban buttons follow its BanList entries in order.
            Assert.Contains("Dạng:", _page.Markup);
            Assert.Empty(_page.FindAll(".card-body h4"));
            // Class, link and label joined by spaces: the colour differs by status and the link
            // uses the list name in lower case.
            var banButtons = _page.FindAll("a.btn").Select(a => a.GetAttribute("class") + " " + a.GetAttribute("href") + " " + a.TextContent.Trim());
            Assert.Equal(new[]
            {
                "btn btn-warning btn-block /banlist/tcg TCG : Limited",
                "btn btn-success btn-block /banlist/ocg OCG : Semi-Limited",
                "btn btn-danger btn-block /banlist/goat GOAT : Banned"
            }, banButtons);
        }

        [Fact]
        public async Task SaveChangesUpdatesTheCardAndShowsSuccess()
        {
            await Pick("Blue Flame Swordsman");
            // Change fires the input's change event, updating the bound card as a user edit would.
            InputAfter("Name VietSub").Change("Kiếm sĩ");
            InputAfter("MaxATK").Change("2200");
            await _page.InvokeAsync(() => Page.currentItem.BanDuelLink = "Limited 2");

            await Click("Save Changes");

            // Card 1 is Blue Flame Swordsman in the regular list.
            var stored = Stored.Cards.Single(card => card.CardId == 1);
            Assert.Equal("Kiếm sĩ", stored.NameVietSub);
            Assert.Equal(2200, stored.MaxATK);
            Assert.Equal("Limited 2", stored.BanDuelLink);
            JSInterop.VerifyInvoke("AddingSuccess");
        }

        [Fact]
        public async Task AFailedSaveShowsTheErrorAndKeepsTheEnteredValues()
        {
            await Pick("Blue Flame Swordsman");
            InputAfter("MaxATK").Change("2200");
            var data = Stored;
            // Removing card 1 after it was loaded makes UpdateCard's Replace throw
            // KeyNotFoundException on save.
            data.Cards.RemoveAll(card => card.CardId == 1);
            File.WriteAllText(_dataFile, JsonSerializer.Serialize(data));

            await Click("Save Changes");

            JSInterop.VerifyInvoke("SomethingWentWrong");
            JSInterop.VerifyNotInvoke("AddingSuccess");
            // The form still holds the typed value after the error.
            Assert.Equal("2200", InputAfter("MaxATK").GetAttribute("value"));
        }

        [Fact]
        public async Task CreateNewCardAddsItWithItsSuggestionAndResetsTheForm()
        {
            await Click("Create New Card");
            _page.Find("input[placeholder=Name]").Change("Ash Golem");
            _page.Find("input[placeholder=Level]").Change("6");
            _page.Find("input[placeholder=ATK]").Change("2100");
            _page.Find("textarea[placeholder='Effect...']").Change("A golem.");
            // The fifth string dropdown is taken as the type field; its ValueChanged is raised as
            // a pick would.
            await _page.InvokeAsync(() => _page.FindComponents<RadzenDropDown<string>>()[4].Instance.ValueChanged.InvokeAsync("Effect Monster"));

            await Click("Save Changes");

            var stored = Stored;
            var card = stored.Cards.Single(card => card.Name == "Ash Golem");
            // CardId 5 is one past the shipped file's highest regular id, 4.
            Assert.Equal((5, "Effect Monster", 6, 2100), (card.CardId, card.Type, card.Level, card.ATK));
            // Creating a card also stores a suggestion with its name, which is what lets typing
            // find it below.
            Assert.Contains(stored.Suggestions, suggestion => suggestion.Name == "Ash Golem");
            JSInterop.VerifyInvoke("AddingSuccess");
            Assert.False(Page.isCreateNewCard);
            Assert.Empty(_page.FindAll("h5.h2, input[placeholder=Name]"));

            await Type("golem");
            await Pick(Page.suggestion.Single().Name);
            Assert.Equal("Ash Golem", _page.Find("h5.h2").TextContent);

            await Click("Create New Card");
            // A card saved with only a name is still stored and found by the search button.
            _page.Find("input[placeholder=Name]").Change("Typeless Relic");
            await Click("Save Changes");
            await SearchFor("Typeless Relic");
            Assert.Equal("Typeless Relic", _page.Find("h5.h2").TextContent);
        }

        [Fact]
        public async Task EditNewCardDropsTheCardAndTheSearch()
        {
            await SearchFor("Forbidden Storm");

            await Click("Edit New Card");

            // A blank card: CardId stays at int's default 0, and the search text is cleared.
            Assert.Equal(0, Page.currentItem.CardId);
            Assert.Null(Page.search.SearchString);
            Assert.Empty(_page.FindAll("h5.h2"));
        }

        [Fact]
        public async Task SwitchingToRushDuelUsesThatCatalogue()
        {
            await Pick("Forbidden Storm");

            await SelectCatalogue("Rush Duel");
            Assert.True(Page.IsRushDuel);
            Assert.Null(Page.currentItem);

            await Type("thunder");
            // Rush Duel suggestions come from the Rush Duel cards' own names.
            Assert.Equal(new[] { "Rush Thunder Beast" }, Page.suggestion.Select(suggestion => suggestion.Name));
            await Pick("Rush Thunder Beast");
            InputAfter("MaxATK").Change("2500");
            await Click("Save Changes");

            Assert.Equal(2500, Stored.RushCards.Single(card => card.CardId == 1).MaxATK);
            // Both lists hold a card with id 1; only the Rush Duel one changed.
            Assert.Equal(0, Stored.Cards.Single(card => card.CardId == 1).MaxATK);
        }

        [Fact]
        public async Task AnUploadedImageIsPreviewedAndSavedAndATooLargeOneIsRefused()
        {
            await Pick("Forbidden Storm");
            var image = new byte[] { 137, 80, 78, 71 };

            _page.FindComponent<InputFile>().UploadFiles(InputFileContent.CreateFromBinary(image, "card.png", contentType: "image/png"));
            // The preview is the data: URL that ImageService.DecodeFile builds from the four
            // bytes; the upload completes asynchronously, hence the wait.
            _page.WaitForAssertion(() => Assert.Equal("data:image/png;base64,iVBORw==", _page.Find("img.card-img").GetAttribute("src")));
            // A file of 1024 * 3375 + 1 bytes, which the test expects the page to refuse, leaving
            // the first preview in place.
            _page.FindComponent<InputFile>().UploadFiles(InputFileContent.CreateFromBinary(new byte[1024 * 3375 + 1], "big.png", contentType: "image/png"));
            await Click("Save Changes");

            Assert.Equal("data:image/png;base64,iVBORw==", _page.Find("img.card-img").GetAttribute("src"));
            var stored = Stored.Cards.Single(card => card.CardId == 4);
            // Card 4, Forbidden Storm, is stored with the first upload's bytes and content type as
            // they were.
            Assert.Equal(image, stored.ByteArray);
            Assert.Equal("image/png", stored.ContentType);
        }
    }
}
