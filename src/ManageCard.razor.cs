/*
 * Shows a card editing page where an admin looks up one card by name in either the normal or the
 * Rush Duel catalogue, views its details, edits its fields and saves them. A new card can also be
 * entered and added. On the first render, GetData loads the drop-down options and the ban list.
 * The autocomplete fills suggestion through OnLoadData, and picking or submitting a name loads
 * currentItem through OnChange or SearchFor. BuildRenderTree binds every input straight to
 * currentItem's properties, and SaveChanges sends that object to an add or an update call. The
 * choice between them depends on two shared flags, isCreateNewCard and IsRushDuel, which also
 * decide which parts of the page render.
 */
using InterfaceService.Services;
using Majorsoft.Blazor.Components.Loading;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using Radzen;
using Radzen.Blazor;
using ShareComponent.Shared;
using ShareLoading;
using ShareManage;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq.Expressions;
using System.Threading.Tasks;
using ZENRETIA2.Shared;

namespace ManageCard
{
    /// <summary>
    /// The page is served at the root path. Its whole UI is emitted by hand in BuildRenderTree, so
    /// every element, attribute and binding below is an explicit builder call.
    /// </summary>
    [Route("/")]
    public class ManageCard : ComponentBase
    {
        /// <summary>
        /// Used only by GetToken, which copies the newly created token to the clipboard.
        /// </summary>
        [Inject]
        private IClipboardService _clipboardService { get; set; }

        /// <summary>
        /// Autocomplete source: OnLoadData calls either its Rush Duel or its normal search,
        /// depending on IsRushDuel.
        /// </summary>
        [Inject]
        private ICardSuggestionService _cardSugguestionService { get; set; }

        /// <summary>
        /// Central backend for this page. It creates tokens, supplies drop-down lists and the ban
        /// list, looks cards up by name, and adds or updates cards and suggestions.
        /// </summary>
        [Inject]
        private ICardService _cardService { get; set; }

        [Inject]
        private IUploadService _uploadService { get; set; }

        /// <summary>
        /// Turns an uploaded image's bytes, content type and URL into the src shown in the card
        /// preview, when ByteArray is set.
        /// </summary>
        [Inject]
        private IImageService _imageService { get; set; }

        [Inject]
        NavigationManager NavigationManager { get; set; }

        /// <summary>
        /// Calls page-level script functions by name: "SomethingWentWrong" on failures,
        /// "AddingSuccess" after a save and "activateScrollNav" after the first render.
        /// </summary>
        [Inject]
        private IJSRuntime JSRuntime { get; set; }



        /// <summary>
        /// The card being shown or edited, bound directly by every input in the panel. It becomes
        /// null after a catalogue switch or a failed lookup. A blank Card with CardId 0 keeps the
        /// panel hidden unless create mode is on.
        /// </summary>
        public Card currentItem = new Card();

        /// <summary>
        /// Model of the search EditForm. Only SearchString is used; it is bound to the autocomplete
        /// and read by SearchFor. It is replaced with a fresh instance whenever the mode or
        /// catalogue changes.
        /// </summary>
        public Search search = new Search();

        /// <summary>
        /// Items shown by the autocomplete. OnLoadData replaces the whole list for each non-blank
        /// filter.
        /// </summary>
        public List<CardSuggestion> suggestion = new List<CardSuggestion>();

        /// <summary>
        /// Options for the Duel Link and Master Duel ban drop-downs, filled by
        /// GetSuggestionAndBanList.
        /// </summary>
        public List<BanListInfo> banList = new List<BanListInfo>();

        /// <summary>
        /// TypeList, RaceList, AttributeList and ArchetypeList below are copied from the model
        /// returned by GetManageCardModel in GetData. Until then they are empty, so the drop-downs
        /// offer nothing.
        /// </summary>
        public List<SelectDropDown> TypeList = new List<SelectDropDown>();

        public List<SelectDropDown> RaceList = new List<SelectDropDown>();

        public List<SelectDropDown> AttributeList = new List<SelectDropDown>();

        public List<SelectDropDown> ArchetypeList = new List<SelectDropDown>();

        /// <summary>
        /// Rebuilt inside GetData with five fixed entries, the first carrying an empty Value that
        /// stands for no rarity.
        /// </summary>
        public List<SelectDropDown> RarityList = new List<SelectDropDown>();

        /// <summary>
        /// Upload cap in bytes: 1024 * 3375 = 3,456,000 bytes, a little under 3.3 MiB. It is passed
        /// to OpenReadStream in LoadFiles.
        /// </summary>
        private int maxFileSize = 1024 * 3375;

        /// <summary>
        /// Last token returned by GetToken, shown in the read-only input under the token button.
        /// </summary>
        private string token;


        /// <summary>
        /// Passed to LoadingPage as IsLoading. GetData sets it to true while the lists load and
        /// back to false afterwards.
        /// </summary>
        bool IsLoadding;

        /// <summary>
        /// Shared LoadingContent markup for the token, save and search buttons.
        /// </summary>
        private const string LoadingMarkup = "<i class=\"fa fa-spinner fa-spin\"></i> Loading...";

        /// <summary>
        /// Toolbar of the Vietnamese-description HTML editor, in display order. Each type is opened
        /// as a child component of RadzenHtmlEditor in array order, so repeated separator entries
        /// each add their own divider.
        /// </summary>
        private static readonly Type[] HtmlEditorTools =
        {
            typeof(RadzenHtmlEditorUndo),
            typeof(RadzenHtmlEditorRedo),
            typeof(RadzenHtmlEditorSeparator),
            typeof(RadzenHtmlEditorBold),
            typeof(RadzenHtmlEditorItalic),
            typeof(RadzenHtmlEditorUnderline),
            typeof(RadzenHtmlEditorStrikeThrough),
            typeof(RadzenHtmlEditorSeparator),
            typeof(RadzenHtmlEditorAlignLeft),
            typeof(RadzenHtmlEditorAlignCenter),
            typeof(RadzenHtmlEditorAlignRight),
            typeof(RadzenHtmlEditorJustify),
            typeof(RadzenHtmlEditorSeparator),
            typeof(RadzenHtmlEditorIndent),
            typeof(RadzenHtmlEditorOutdent),
            typeof(RadzenHtmlEditorUnorderedList),
            typeof(RadzenHtmlEditorOrderedList),
            typeof(RadzenHtmlEditorSeparator),
            typeof(RadzenHtmlEditorColor),
            typeof(RadzenHtmlEditorBackground),
            typeof(RadzenHtmlEditorRemoveFormat),
            typeof(RadzenHtmlEditorSeparator),
            typeof(RadzenHtmlEditorSubscript),
            typeof(RadzenHtmlEditorSuperscript),
            typeof(RadzenHtmlEditorSeparator),
            typeof(RadzenHtmlEditorLink),
            typeof(RadzenHtmlEditorUnlink),
            typeof(RadzenHtmlEditorFontName),
            typeof(RadzenHtmlEditorFontSize),
            typeof(RadzenHtmlEditorFormatBlock)
        };

        /// <summary>
        /// Builds the whole page each render. Sequence numbers are fixed literals so Blazor's diff
        /// can match frames across renders, and each branch uses its own numbers. The helper
        /// methods wrap their output in OpenRegion, so their internal numbering restarts at 0
        /// without clashing with the numbers used here.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // GetData is handed to the loading overlay as its OnLoading callback, and the
            // preloader is its loading content. OnAfterRenderAsync also calls GetData directly on
            // the first render.
            builder.OpenComponent<LoadingPage>(0);
            builder.AddAttribute(1, "IsLoading", IsLoadding);
            builder.AddAttribute(2, "OnLoading", EventCallback.Factory.Create(this, GetData));
            builder.AddAttribute(3, "LoadingContent", (RenderFragment)(loading =>
            {
                loading.OpenComponent<Preloader>(4);
                loading.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<ManageHeader>(5);
            builder.CloseComponent();

            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "container-fluid mb-5 pb-3");
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "bg-light shadow-lg rounded-3 overflow-hidden");
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "row");
            builder.OpenComponent<SideNav>(12);
            builder.CloseComponent();
            builder.OpenElement(13, "section");
            builder.AddAttribute(14, "class", "col-lg-10 pt-lg-4 pb-4 mb-3");
            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", "pt-2 px-4 ps-lg-0 pe-xl-5");
            builder.AddMarkupContent(17, "<h2 class=\"h3 py-2 text-center text-sm-start\">Card Setting</h2>");
            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "tab-content");
            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "tab-pane fade show active");
            builder.AddAttribute(22, "id", "profile");
            builder.AddAttribute(23, "role", "tabpanel");
            builder.AddMarkupContent(24, "<br>");

            builder.OpenElement(25, "div");
            builder.AddAttribute(26, "class", "row justify-content-center");
            builder.OpenElement(27, "div");
            builder.AddAttribute(28, "class", "col text-right");
            // Catalogue switch: false is the normal card list, true is Rush Duel. ValueChanged
            // stores the choice in IsRushDuel, and Change runs OnSelectCardType, which clears the
            // current card so the panel hides until a new lookup.
            builder.OpenComponent<RadzenSelectBar<bool>>(29);
            builder.AddAttribute(30, "Change", EventCallback.Factory.Create<bool>(this, OnSelectCardType));
            builder.AddAttribute(31, "Value", IsRushDuel);
            builder.AddAttribute(32, "ValueChanged", EventCallback.Factory.Create<bool>(this, isRushDuel => IsRushDuel = isRushDuel));
            builder.AddAttribute(33, "ValueExpression", (Expression<Func<bool>>)(() => IsRushDuel));
            builder.AddAttribute(34, "Items", (RenderFragment)(items =>
            {
                items.OpenComponent<RadzenSelectBarItem>(35);
                items.AddAttribute(36, "Text", "Bài thường");
                items.AddAttribute(37, "Value", false);
                items.CloseComponent();
                items.OpenComponent<RadzenSelectBarItem>(38);
                items.AddAttribute(39, "Text", "Rush Duel");
                items.AddAttribute(40, "Value", true);
                items.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(41, "<br>");

            builder.OpenElement(42, "div");
            builder.AddAttribute(43, "class", "row justify-content-center");
            builder.OpenElement(44, "div");
            builder.AddAttribute(45, "class", "col text-right");
            // Requests a token through GetToken. The result lands in the read-only input below and
            // on the clipboard.
            builder.OpenComponent<LoadingButton>(46);
            builder.AddAttribute(47, "class", "btn btn-info");
            builder.AddAttribute(48, "Type", ButtonTypes.Button);
            builder.AddAttribute(49, "OnClicked", EventCallback.Factory.Create(this, GetToken));
            builder.AddAttribute(50, "Content", (RenderFragment)(content => content.AddMarkupContent(51, "Lấy Token")));
            builder.AddAttribute(52, "LoadingContent", (RenderFragment)(loading => loading.AddMarkupContent(53, LoadingMarkup)));
            builder.CloseComponent();
            builder.OpenElement(54, "input");
            builder.AddAttribute(55, "class", "form-control mt-2");
            builder.AddAttribute(56, "value", token);
            builder.AddAttribute(57, "readonly", true);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(58, "div");
            builder.AddAttribute(59, "class", "row mt-2 justify-content-center");
            builder.OpenElement(60, "div");
            builder.AddAttribute(61, "class", "col-md-4");
            builder.OpenElement(62, "button");
            builder.AddAttribute(63, "class", "btn btn-outline-success");
            // Enters create mode with a blank card, so the panel opens with the inputs for a new
            // card.
            builder.AddAttribute(64, "onclick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, CreateNewCard));
            builder.AddContent(65, "Create New Card");
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(66, "div");
            builder.AddAttribute(67, "class", "col-md-4 text-center");
            // The form validates search and runs SearchFor on a valid submit. Its child content
            // ignores the EditContext and renders RenderSearchForm, whose submit button triggers
            // the submit.
            builder.OpenComponent<EditForm>(68);
            builder.AddAttribute(69, "Model", search);
            builder.AddAttribute(70, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SearchFor));
            builder.AddAttribute(71, "ChildContent", (RenderFragment<EditContext>)(context => RenderSearchForm));
            builder.CloseComponent();
            builder.CloseElement();
            builder.OpenElement(72, "div");
            builder.AddAttribute(73, "class", "col-md-4");
            builder.OpenElement(74, "button");
            builder.AddAttribute(75, "class", "btn btn-success");
            // Resets to a blank card outside create mode. Its CardId of 0 fails the panel
            // condition below, so the panel disappears.
            builder.AddAttribute(76, "onclick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, NewCard));
            builder.AddContent(77, "Edit New Card");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // && binds tighter than ||, so this reads (card loaded with a nonzero CardId) or
            // create mode. Create mode needs no null check because CreateNewCard, the only method
            // that sets isCreateNewCard to true, always assigns a new Card first.
            if (currentItem != null && currentItem.CardId != 0 || isCreateNewCard)
            {
                builder.OpenElement(78, "section");
                builder.OpenElement(79, "div");
                builder.AddAttribute(80, "class", "container-fluid mt-2 pb-5 mb-2 mb-md-4");
                builder.OpenElement(81, "div");
                builder.AddAttribute(82, "class", "row");

                builder.OpenElement(83, "div");
                builder.AddAttribute(84, "class", "col-lg-4 mt-5 text-center");
                builder.OpenElement(85, "div");
                builder.AddAttribute(86, "class", "card mb-3 text-center");
                // An image uploaded through LoadFiles takes precedence. Otherwise the stored Image
                // is shown through its CDN link.
                if (currentItem.ByteArray != null)
                {
                    builder.OpenComponent<CardImage>(87);
                    builder.AddAttribute(88, "Class", "card-img");
                    builder.AddAttribute(89, "src", _imageService.DecodeFile(currentItem.ByteArray, currentItem.ContentType, currentItem.Card_Image_Url));
                    builder.AddAttribute(90, "alt", currentItem.Name);
                    builder.AddAttribute(91, "NoLazyLoad", true);
                    builder.CloseComponent();
                }
                else
                {
                    builder.OpenComponent<CardImage>(92);
                    builder.AddAttribute(93, "Class", "card-img");
                    builder.AddAttribute(94, "src", ImageExtension.GetCDNLink(currentItem.Image));
                    builder.AddAttribute(95, "alt", currentItem.Name);
                    builder.AddAttribute(96, "NoLazyLoad", true);
                    builder.CloseComponent();
                }
                builder.CloseElement();

                // Seven yes/no selectors, each in its own region (97 to 103). Each selector writes
                // its choice straight back into the matching currentItem flag.
                RenderYesNoRow(builder, 97, "Is TCG ?", currentItem.IsTCG, isTcg => currentItem.IsTCG = isTcg, () => currentItem.IsTCG);
                RenderYesNoRow(builder, 98, "Is OCG ?", currentItem.IsOCG, isOcg => currentItem.IsOCG = isOcg, () => currentItem.IsOCG);
                RenderYesNoRow(builder, 99, "Is Duel Links ?", currentItem.IsDuelLink, isDuelLink => currentItem.IsDuelLink = isDuelLink, () => currentItem.IsDuelLink);
                RenderYesNoRow(builder, 100, "Is Master Duel ?", currentItem.IsMasterDuel, isMasterDuel => currentItem.IsMasterDuel = isMasterDuel, () => currentItem.IsMasterDuel);
                RenderYesNoRow(builder, 101, "Is Tech ?", currentItem.IsTech, isTech => currentItem.IsTech = isTech, () => currentItem.IsTech);
                RenderYesNoRow(builder, 102, "Is FloodGate ?", currentItem.IsFloodGate, isFloodGate => currentItem.IsFloodGate = isFloodGate, () => currentItem.IsFloodGate);
                RenderYesNoRow(builder, 103, "Is HandTrap ?", currentItem.IsHandTrap, isHandTrap => currentItem.IsHandTrap = isHandTrap, () => currentItem.IsHandTrap);

                // The two ban drop-downs share banList and the two rarity drop-downs share
                // RarityList. Each writes the chosen Value string into its own currentItem
                // property.
                RenderDropDownRow(builder, 104, "Duel Link Ban", banList, currentItem.BanDuelLink, ban => currentItem.BanDuelLink = ban, () => currentItem.BanDuelLink);
                RenderDropDownRow(builder, 105, "Master Duel Ban", banList, currentItem.BanMasterDuel, ban => currentItem.BanMasterDuel = ban, () => currentItem.BanMasterDuel);
                RenderDropDownRow(builder, 106, "Duel Link Rarity", RarityList, currentItem.RarityDuelLink, rarity => currentItem.RarityDuelLink = rarity, () => currentItem.RarityDuelLink);
                RenderDropDownRow(builder, 107, "Master Duel Rarity", RarityList, currentItem.RarityMasterDuel, rarity => currentItem.RarityMasterDuel = rarity, () => currentItem.RarityMasterDuel);

                builder.OpenElement(108, "div");
                builder.AddAttribute(109, "class", "row mt-2");
                builder.OpenElement(110, "div");
                builder.AddAttribute(111, "class", "col text-center");
                builder.OpenElement(112, "label");
                builder.AddAttribute(113, "class", "custom-file-upload");
                // Accepts image files only. The chosen file is read into currentItem.ByteArray by
                // LoadFiles, which switches the preview above to the uploaded image on the next
                // render.
                builder.OpenComponent<InputFile>(114);
                builder.AddAttribute(115, "OnChange", EventCallback.Factory.Create<InputFileChangeEventArgs>(this, LoadFiles));
                builder.AddAttribute(116, "accept", "image/*");
                builder.CloseComponent();
                builder.AddMarkupContent(117, "<i class=\"ci-cloud-upload\"></i>  Add image");
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenElement(118, "div");
                builder.AddAttribute(119, "class", "col-lg-8 mt-5");
                builder.OpenElement(120, "div");
                builder.AddAttribute(121, "class", "card");
                builder.OpenElement(122, "div");
                builder.AddAttribute(123, "class", "card-body");

                builder.OpenElement(124, "div");
                builder.AddAttribute(125, "class", "row");
                builder.OpenElement(126, "div");
                builder.AddAttribute(127, "class", "col-md");
                // A loaded card shows its name as a heading. Create mode instead shows inputs for
                // Name and Card_Image_Url, bound on change.
                if (!isCreateNewCard)
                {
                    builder.OpenElement(128, "h5");
                    builder.AddAttribute(129, "class", "h2");
                    builder.AddContent(130, currentItem.Name);
                    builder.CloseElement();
                }
                else
                {
                    builder.OpenElement(131, "input");
                    builder.AddAttribute(132, "class", "form-control");
                    builder.AddAttribute(133, "required", true);
                    builder.AddAttribute(134, "placeholder", "Name");
                    builder.AddAttribute(135, "value", BindConverter.FormatValue(currentItem.Name));
                    builder.AddAttribute(136, "onchange", EventCallback.Factory.CreateBinder(this, name => currentItem.Name = name, currentItem.Name));
                    builder.SetUpdatesAttributeName("value");
                    builder.CloseElement();
                    builder.OpenElement(137, "input");
                    builder.AddAttribute(138, "class", "form-control");
                    builder.AddAttribute(139, "placeholder", "Image URL");
                    builder.AddAttribute(140, "value", BindConverter.FormatValue(currentItem.Card_Image_Url));
                    builder.AddAttribute(141, "onchange", EventCallback.Factory.CreateBinder(this, url => currentItem.Card_Image_Url = url, currentItem.Card_Image_Url));
                    builder.SetUpdatesAttributeName("value");
                    builder.CloseElement();
                }
                builder.CloseElement();
                if (!isCreateNewCard)
                {
                    // Link monsters show Level after a "Link-" prefix. The next branch excludes
                    // Link types, so at most one of these two headings renders.
                    if (CardExtension.IsLink(currentItem.Type))
                    {
                        builder.OpenElement(142, "div");
                        builder.AddAttribute(143, "class", "col-md-2 text-right");
                        builder.OpenElement(144, "h4");
                        builder.AddAttribute(145, "class", "mb-0");
                        builder.AddContent(146, "Link-");
                        builder.AddContent(147, currentItem.Level);
                        builder.CloseElement();
                        builder.CloseElement();
                    }
                    // Other monsters show Level with the level icon. The null check comes first so
                    // Contains is never called on a null Type.
                    if (currentItem.Type != null && currentItem.Type.Contains("Monster") && !CardExtension.IsLink(currentItem.Type))
                    {
                        builder.OpenElement(148, "div");
                        builder.AddAttribute(149, "class", "col-md-2 text-right");
                        builder.OpenElement(150, "h4");
                        builder.AddAttribute(151, "style", "margin-top: 10px;");
                        builder.AddContent(152, currentItem.Level);
                        builder.AddContent(153, " ");
                        builder.OpenElement(154, "img");
                        builder.AddAttribute(155, "style", "width: 4%; margin-bottom: 4px;");
                        builder.AddAttribute(156, "src", "https://assets.example/storage/Assets/level.webp");
                        builder.CloseElement();
                        builder.CloseElement();
                        builder.CloseElement();
                        // The pendulum scale block appears only when Scale is nonzero; for
                        // example, Scale 0 hides it and Scale 4 shows "4" between the two scale
                        // icons.
                        if (currentItem.Scale != 0)
                        {
                            builder.OpenElement(157, "div");
                            builder.AddAttribute(158, "class", "col-md-2 text-right");
                            builder.OpenElement(159, "h4");
                            builder.AddAttribute(160, "style", "margin-top: 10px;");
                            builder.OpenElement(161, "img");
                            builder.AddAttribute(162, "style", " margin-bottom: 4px;width:25px");
                            builder.AddAttribute(163, "src", "https://assets.example/storage/Assets/leftScale.png");
                            builder.CloseElement();
                            builder.AddContent(164, " ");
                            builder.AddContent(165, currentItem.Scale);
                            builder.AddContent(166, " ");
                            builder.OpenElement(167, "img");
                            builder.AddAttribute(168, "style", " margin-bottom: 4px;width:25px");
                            builder.AddAttribute(169, "src", "https://assets.example/storage/Assets/rightScale.png");
                            builder.CloseElement();
                            builder.CloseElement();
                            builder.CloseElement();
                        }
                    }
                }
                else
                {
                    // In create mode Level and Scale are typed in as numbers, parsed with the
                    // invariant culture by RenderNumberInput.
                    builder.OpenElement(170, "div");
                    builder.AddAttribute(171, "class", "row");
                    builder.OpenElement(172, "div");
                    builder.AddAttribute(173, "class", "col");
                    RenderNumberInput(builder, 174, "Level", currentItem.Level, level => currentItem.Level = level);
                    RenderNumberInput(builder, 175, "Scale", currentItem.Scale, scale => currentItem.Scale = scale);
                    builder.CloseElement();
                    builder.CloseElement();
                }
                builder.CloseElement();

                if (!isCreateNewCard)
                {
                    builder.OpenElement(176, "div");
                    builder.AddAttribute(177, "class", "row");
                    // Shows Type, then Attribute only when it is non-empty, so spells and traps
                    // without one lose that column.
                    RenderInfoColumn(builder, 178, "col-md", "list-inline", "margin-bottom: 2px;", "list-inline-item", "list-inline-item", "Loại:", currentItem.Type);
                    if (!string.IsNullOrEmpty(currentItem.Attribute))
                    {
                        RenderInfoColumn(builder, 179, "col-md-4", "list-inline", "margin-bottom: 2px;", "list-inline-item", "list-inline-item", "Thuộc tính:", currentItem.Attribute);
                    }
                    // The race label depends on Type: any Type containing "Spell" or "Trap" gets
                    // the first label and everything else gets the second. For example, "Normal
                    // Spell Card" takes the first, and a null Type takes the second.
                    var raceLabel = currentItem.Type != null && (currentItem.Type.Contains("Spell") || currentItem.Type.Contains("Trap")) ? "Dạng:" : "Tộc:";
                    RenderInfoColumn(builder, 180, "col-md-3", "list-inline", "margin-bottom: 2px;", "list-inline-item", "list-inline-item", raceLabel, currentItem.Race);
                    builder.CloseElement();
                }
                else
                {
                    // Create-mode drop-downs for Type, Race and Attribute. These bind to the same
                    // properties as the drop-downs in the lower editing area.
                    RenderDropDown(builder, 181, TypeList, currentItem.Type, type => currentItem.Type = type, () => currentItem.Type, "Select Type...");
                    builder.AddMarkupContent(182, "<br>");
                    RenderDropDown(builder, 183, RaceList, currentItem.Race, race => currentItem.Race = race, () => currentItem.Race, "Select Race...");
                    builder.AddMarkupContent(184, "<br>");
                    RenderDropDown(builder, 185, AttributeList, currentItem.Attribute, attribute => currentItem.Attribute = attribute, () => currentItem.Attribute, "Select Attribute...");
                }

                if (!isCreateNewCard)
                {
                    // The Archetype row is shown only when an archetype is set.
                    if (!string.IsNullOrEmpty(currentItem.Archetype))
                    {
                        builder.OpenElement(186, "div");
                        builder.AddAttribute(187, "class", "row");
                        RenderInfoColumn(builder, 188, "col-md", "list-inline mb-0 mt-0", null, "list-inline-item mb-0 mt-0", "list-inline-item mb-0 mt-0", "Archetype:", currentItem.Archetype);
                        builder.CloseElement();
                    }
                }
                else
                {
                    RenderDropDown(builder, 189, ArchetypeList, currentItem.Archetype, archetype => currentItem.Archetype = archetype, () => currentItem.Archetype, "Select Archetype...");
                }

                if (!isCreateNewCard)
                {
                    builder.OpenElement(190, "div");
                    builder.AddAttribute(191, "class", "row");
                    // ATK and DEF columns are hidden when the value is 0, while ViewCount and
                    // CardId are always shown. For example, a monster with 0 DEF shows no DEF
                    // column.
                    if (currentItem.ATK != 0)
                    {
                        RenderInfoColumn(builder, 192, "col-md-3", "list-inline mb-0 mt-0", null, "list-inline-item mb-0 mt-0", "list-inline-item mb-0 mt-0", "ATK:", currentItem.ATK);
                    }
                    if (currentItem.DEF != 0)
                    {
                        RenderInfoColumn(builder, 193, "col-md-3", "list-inline mb-0 mt-0", null, "list-inline-item mb-0 mt-0", "list-inline-item mb-0 mt-0", "DEF:", currentItem.DEF);
                    }
                    RenderInfoColumn(builder, 194, "col-md", "list-inline", null, "list-inline-item mb-0 mt-0", "list-inline-item", "Lượt xem:", currentItem.ViewCount);
                    RenderInfoColumn(builder, 195, "col-md", "list-inline", null, "list-inline-item mb-0 mt-0", "list-inline-item", "Card Id:", currentItem.CardId);
                    builder.CloseElement();
                }
                else
                {
                    builder.OpenElement(196, "div");
                    builder.AddAttribute(197, "class", "row");
                    builder.OpenElement(198, "div");
                    builder.AddAttribute(199, "class", "col");
                    RenderNumberInput(builder, 200, "ATK", currentItem.ATK, atk => currentItem.ATK = atk);
                    RenderNumberInput(builder, 201, "DEF", currentItem.DEF, def => currentItem.DEF = def);
                    builder.CloseElement();
                    builder.CloseElement();
                }

                if (!isCreateNewCard)
                {
                    builder.AddMarkupContent(202, "<hr>\n<br>\n<h6><strong>Hiệu ứng (VN):</strong></h6>");
                    builder.OpenElement(203, "p");
                    // The Vietnamese description is cast to MarkupString, so the HTML produced by
                    // the editor below renders as markup. The English description is plain text
                    // whose line breaks are kept by pre-wrap.
                    builder.AddContent(204, (MarkupString)currentItem.DescriptionVietSub);
                    builder.CloseElement();
                    builder.AddMarkupContent(205, "<hr>\n<br>\n<h6><strong>Hiệu ứng gốc (EN):</strong></h6>");
                    builder.OpenElement(206, "p");
                    builder.AddAttribute(207, "style", "white-space: pre-wrap");
                    builder.AddContent(208, currentItem.Description);
                    builder.CloseElement();
                    // The ban list section renders only when BanList has a non-whitespace
                    // character; IsNullOrWhiteSpace already covers the empty case.
                    if (!string.IsNullOrEmpty(currentItem.BanList) && !string.IsNullOrWhiteSpace(currentItem.BanList))
                    {
                        builder.AddMarkupContent(209, "<hr>\n<br>");
                        builder.OpenElement(210, "div");
                        builder.AddAttribute(211, "class", "row");
                        builder.OpenElement(212, "div");
                        builder.AddAttribute(213, "class", "col");
                        builder.AddMarkupContent(214, "<div class=\"row\"><div class=\"col\"><h6><strong>Ban List:</strong></h6></div></div>");
                        builder.OpenElement(215, "div");
                        builder.AddAttribute(216, "class", "row justify-content-center");
                        // Colours are picked in order: an exact "Banned" or "Limited" first, then
                        // any value containing "semi" in any case, then any name containing
                        // "goat", then the default. For example, "Semi-Limited" does not equal
                        // "Limited", so it reaches the semi branch and gets the wider col-md-4
                        // column.
                        foreach (var banInfo in CardExtension.GenerateBanListInfo(currentItem))
                        {
                            var columnClass = "col-md-3 m-1";
                            string buttonClass;
                            if (banInfo.Value == "Banned")
                            {
                                buttonClass = "btn btn-danger btn-block";
                            }
                            else if (banInfo.Value == "Limited")
                            {
                                buttonClass = "btn btn-warning btn-block";
                            }
                            else if (banInfo.Value.ToLower().Contains("semi"))
                            {
                                columnClass = "col-md-4 m-1";
                                buttonClass = "btn btn-success btn-block";
                            }
                            else if (banInfo.Name.ToLower().Contains("goat"))
                            {
                                buttonClass = "btn btn-primary btn-block";
                            }
                            else
                            {
                                buttonClass = "btn btn-secondary btn-block";
                            }

                            // Every iteration reuses sequences 217 to 226, so Blazor matches the
                            // ban entries by position between renders.
                            builder.OpenElement(217, "div");
                            builder.AddAttribute(218, "class", columnClass);
                            builder.OpenElement(219, "a");
                            builder.AddAttribute(220, "class", buttonClass);
                            builder.AddAttribute(221, "target", "_parent");
                            // Each entry links to /banlist/ followed by the lowercased list name,
                            // opened in the parent frame.
                            builder.AddAttribute(222, "href", "/banlist/" + banInfo.Name.ToLower());
                            builder.AddMarkupContent(223, "<i class=\"ci-locked\"></i> ");
                            builder.AddContent(224, banInfo.Name);
                            builder.AddContent(225, " : ");
                            builder.AddContent(226, banInfo.Value);
                            builder.CloseElement();
                            builder.CloseElement();
                        }
                        builder.CloseElement();
                        builder.CloseElement();
                        builder.CloseElement();
                    }
                }
                else
                {
                    // Create-mode effect box. It binds to Description, the same property as the
                    // Description textarea further down, so both show the same text.
                    builder.OpenElement(227, "textarea");
                    builder.AddAttribute(228, "class", "form-control");
                    builder.AddAttribute(229, "rows", "5");
                    builder.AddAttribute(230, "placeholder", "Effect...");
                    builder.AddAttribute(231, "value", BindConverter.FormatValue(currentItem.Description));
                    builder.AddAttribute(232, "onchange", EventCallback.Factory.CreateBinder(this, description => currentItem.Description = description, currentItem.Description));
                    builder.SetUpdatesAttributeName("value");
                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();

                // The lower editing area renders in both modes. Its inputs write to the same
                // currentItem properties as the fields above, so a change in one place shows in
                // the other after the next render.
                builder.OpenElement(233, "div");
                builder.AddAttribute(234, "class", "row mt-2");
                builder.OpenElement(235, "div");
                builder.AddAttribute(236, "class", "col");
                builder.AddMarkupContent(237, "<div class=\"row\"><div class=\"col\">Name</div></div>");
                builder.OpenElement(238, "div");
                builder.AddAttribute(239, "class", "row");
                builder.OpenElement(240, "div");
                builder.AddAttribute(241, "class", "col");
                builder.OpenElement(242, "input");
                builder.AddAttribute(243, "class", "form-control");
                builder.AddAttribute(244, "value", BindConverter.FormatValue(currentItem.Name));
                // Bound on change rather than on input, so currentItem.Name updates only when the
                // field loses focus or Enter is pressed.
                builder.AddAttribute(245, "onchange", EventCallback.Factory.CreateBinder(this, name => currentItem.Name = name, currentItem.Name));
                builder.SetUpdatesAttributeName("value");
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(246, "<div class=\"row\"><div class=\"col\">Name VietSub</div></div>");
                builder.OpenElement(247, "div");
                builder.AddAttribute(248, "class", "row");
                builder.OpenElement(249, "div");
                builder.AddAttribute(250, "class", "col");
                builder.OpenElement(251, "input");
                builder.AddAttribute(252, "class", "form-control");
                builder.AddAttribute(253, "value", BindConverter.FormatValue(currentItem.NameVietSub));
                builder.AddAttribute(254, "onchange", EventCallback.Factory.CreateBinder(this, nameVietSub => currentItem.NameVietSub = nameVietSub, currentItem.NameVietSub));
                builder.SetUpdatesAttributeName("value");
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenElement(255, "div");
                builder.AddAttribute(256, "class", "roww mt-2");
                builder.OpenElement(257, "div");
                builder.AddAttribute(258, "class", "col");
                builder.AddMarkupContent(259, "<p>Loại</p>");
                // Each drop-down in this row repeats the bindings of the create-mode drop-downs,
                // with its own region sequence (260, 264, 268, 272).
                RenderDropDown(builder, 260, TypeList, currentItem.Type, type => currentItem.Type = type, () => currentItem.Type, "Select Type...");
                builder.CloseElement();
                builder.OpenElement(261, "div");
                builder.AddAttribute(262, "class", "col");
                builder.AddMarkupContent(263, "<p>Dạng</p>");
                RenderDropDown(builder, 264, RaceList, currentItem.Race, race => currentItem.Race = race, () => currentItem.Race, "Select Race...");
                builder.CloseElement();
                builder.OpenElement(265, "div");
                builder.AddAttribute(266, "class", "col");
                builder.AddMarkupContent(267, "<p>Thuộc tính</p>");
                RenderDropDown(builder, 268, AttributeList, currentItem.Attribute, attribute => currentItem.Attribute = attribute, () => currentItem.Attribute, "Select Attribute...");
                builder.CloseElement();
                builder.OpenElement(269, "div");
                builder.AddAttribute(270, "class", "col");
                builder.AddMarkupContent(271, "<p>Archetype</p>");
                RenderDropDown(builder, 272, ArchetypeList, currentItem.Archetype, archetype => currentItem.Archetype = archetype, () => currentItem.Archetype, "Select Archetype...");
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(273, "<br>\n<br>");

                builder.OpenElement(274, "div");
                builder.AddAttribute(275, "class", "roww mt-2");
                builder.OpenElement(276, "div");
                builder.AddAttribute(277, "class", "col");
                builder.OpenElement(278, "div");
                builder.AddAttribute(279, "class", "row");
                // These columns use RenderNumberColumn, which formats and parses with the current
                // culture and has no number type, unlike the invariant-culture RenderNumberInput
                // used in create mode. MaxATK is editable only here.
                RenderNumberColumn(builder, 280, "ATK", currentItem.ATK, atk => currentItem.ATK = atk);
                RenderNumberColumn(builder, 281, "MaxATK", currentItem.MaxATK, maxAtk => currentItem.MaxATK = maxAtk);
                RenderNumberColumn(builder, 282, "DEF", currentItem.DEF, def => currentItem.DEF = def);
                RenderNumberColumn(builder, 283, "Level", currentItem.Level, level => currentItem.Level = level);
                RenderNumberColumn(builder, 284, "Scale", currentItem.Scale, scale => currentItem.Scale = scale);
                builder.CloseElement();

                builder.AddMarkupContent(285, "<div class=\"roww mt-2\"><div class=\"col\">Description</div></div>");
                builder.OpenElement(286, "div");
                builder.AddAttribute(287, "class", "row");
                builder.OpenElement(288, "div");
                builder.AddAttribute(289, "class", "col");
                builder.OpenElement(290, "textarea");
                builder.AddAttribute(291, "class", "form-control");
                builder.AddAttribute(292, "value", BindConverter.FormatValue(currentItem.Description));
                builder.AddAttribute(293, "onchange", EventCallback.Factory.CreateBinder(this, description => currentItem.Description = description, currentItem.Description));
                builder.SetUpdatesAttributeName("value");
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();

                builder.AddMarkupContent(294, "<div class=\"roww mt-2\"><div class=\"col\">Description VietSub</div></div>");
                builder.OpenElement(295, "div");
                builder.AddAttribute(296, "class", "row");
                builder.OpenElement(297, "div");
                builder.AddAttribute(298, "class", "col");
                // Rich text editor for the Vietnamese description. ValueChanged writes the HTML
                // back to DescriptionVietSub, and the display above renders that HTML as markup.
                builder.OpenComponent<RadzenHtmlEditor>(299);
                builder.AddAttribute(300, "style", "height: 350px; margin-bottom: 1rem;");
                builder.AddAttribute(301, "Value", currentItem.DescriptionVietSub);
                builder.AddAttribute(302, "ValueChanged", EventCallback.Factory.Create<string>(this, description => currentItem.DescriptionVietSub = description));
                builder.AddAttribute(303, "ValueExpression", (Expression<Func<string>>)(() => currentItem.DescriptionVietSub));
                builder.AddAttribute(304, "ChildContent", (RenderFragment)(tools =>
                {
                    // Every tool is opened with the same sequence 305, which is valid inside a
                    // loop; the toolbar is rebuilt from HtmlEditorTools in array order.
                    foreach (var tool in HtmlEditorTools)
                    {
                        tools.OpenComponent(305, tool);
                        tools.CloseComponent();
                    }
                }));
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();

                builder.AddMarkupContent(306, "<div class=\"roww mt-2\"><div class=\"col\">Action</div></div>");
                builder.OpenElement(307, "div");
                builder.AddAttribute(308, "class", "row");
                builder.OpenElement(309, "div");
                builder.AddAttribute(310, "class", "col");
                builder.OpenElement(311, "textarea");
                builder.AddAttribute(312, "class", "form-control");
                builder.AddAttribute(313, "value", BindConverter.FormatValue(currentItem.Action));
                builder.AddAttribute(314, "onchange", EventCallback.Factory.CreateBinder(this, action => currentItem.Action = action, currentItem.Action));
                builder.SetUpdatesAttributeName("value");
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenElement(315, "div");
                builder.AddAttribute(316, "class", "row mt-2 justify-content-center");
                builder.OpenElement(317, "div");
                builder.AddAttribute(318, "class", "col-md-4");
                // Saves through SaveChanges. IsRushDuel and isCreateNewCard decide whether it adds
                // or updates, and in which catalogue.
                builder.OpenComponent<LoadingButton>(319);
                builder.AddAttribute(320, "class", "btn btn-primary");
                builder.AddAttribute(321, "Type", ButtonTypes.Button);
                builder.AddAttribute(322, "OnClicked", EventCallback.Factory.Create(this, SaveChanges));
                builder.AddAttribute(323, "Content", (RenderFragment)(content => content.AddMarkupContent(324, "Save Changes")));
                builder.AddAttribute(325, "LoadingContent", (RenderFragment)(loading => loading.AddMarkupContent(326, LoadingMarkup)));
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();

                builder.CloseElement();
                builder.CloseElement();
            }

            // Closes the seven wrappers opened from the outer container down to the tab pane.
            // These must stay paired with their OpenElement calls for the tree to be well formed.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Asks the card service for a token, copies it to the clipboard and re-renders so the
        /// read-only input shows it. No exception is caught here.
        /// </summary>
        public async Task GetToken()
        {
            token = await _cardService.CreateToken();

            await _clipboardService.WriteTextAsync(token);

            StateHasChanged();
        }

        /// <summary>
        /// Switches the panel into create mode with an empty Card and a fresh search model.
        /// SaveChanges will then call an add method instead of an update.
        /// </summary>
        public void CreateNewCard()
        {
            currentItem = new Card();
            search = new Search();
            isCreateNewCard = true;
            StateHasChanged();
        }

        /// <summary>
        /// Leaves create mode with an empty Card whose CardId is 0. The panel condition then fails
        /// and the editing area is hidden until a card is looked up.
        /// </summary>
        public void NewCard()
        {
            currentItem = new Card();
            search = new Search();
            isCreateNewCard = false;
            StateHasChanged();
        }

        /// <summary>
        /// Runs after a catalogue switch. With currentItem null and create mode off, the panel
        /// hides, so a card from one catalogue is never saved through the other catalogue's update
        /// call. No explicit render is requested; the event callback re-renders the component.
        /// </summary>
        public void OnSelectCardType(bool isRushDuel)
        {
            currentItem = null;
            isCreateNewCard = false;
            search = new Search();
            IsRushDuel = isRushDuel;
        }

        /// <summary>
        /// The upload is capped at maxFileSize. OpenReadStream throws for a larger file, and the
        /// inner catch then shows the error message and leaves ByteArray and ContentType as they
        /// were, so the previous image stays shown. The file's stream is disposed after the copy.
        /// </summary>
        private async Task LoadFiles(InputFileChangeEventArgs e)
        {
            using (var stream = new System.IO.MemoryStream())
            {
                // e.File is the single file chosen in the InputFile; the input has no multiple
                // attribute.
                var file = e.File;

                try
                {
                    await using var fileStream = file.OpenReadStream(maxFileSize);
                    await fileStream.CopyToAsync(stream);
                    // The buffered bytes and the browser-reported content type are stored
                    // together, because the preview passes both to DecodeFile.
                    currentItem.ByteArray = stream.ToArray();
                    currentItem.ContentType = e.File.ContentType;
                }
                catch (Exception)
                {
                    await JSRuntime.InvokeVoidAsync("SomethingWentWrong");
                }

                stream.Close();
                stream.Dispose();
                stream.Flush();
            }
        }

        /// <summary>
        /// LoadData handler for the autocomplete. A blank or whitespace filter leaves the previous
        /// suggestions untouched. Otherwise the catalogue chosen by IsRushDuel supplies the new
        /// list, and the component re-renders so the autocomplete receives it as Data.
        /// </summary>
        private async Task OnLoadData(LoadDataArgs args)
        {
            if (!string.IsNullOrWhiteSpace(args.Filter) && !string.IsNullOrEmpty(args.Filter))
            {
                if (IsRushDuel)
                {
                    suggestion = await _cardSugguestionService.SearchRushCardSuggestion(args.Filter);
                }
                else
                {
                    suggestion = await _cardSugguestionService.SearchCardSuggestion(args.Filter);
                }

                await InvokeAsync(StateHasChanged);
            }
        }

        /// <summary>
        /// Loads only the ban list options from the card service; the returned list is assigned
        /// directly, with no awaited call.
        /// </summary>
        public async Task GetSuggestionAndBanList()
        {
            banList = _cardService.GetDuelLinksBanList();
        }

        /// <summary>
        /// Loads every list the drop-downs need. The loading flag is set and rendered before the
        /// fetches and cleared afterwards. GetData first awaits a 1 ms delay, so the rest of the
        /// work runs as a continuation.
        /// </summary>
        public async Task GetData()
        {
            await Task.Delay(1);

            IsLoadding = true;
            StateHasChanged();
            await GetSuggestionAndBanList();

            // A single model call supplies the type, race, archetype and attribute lists; its four
            // lists are copied out one by one.
            var value = await _cardService.GetManageCardModel();

            TypeList = value.TypeList;
            RaceList = value.RaceList;
            ArchetypeList = value.ArchetypeList;
            AttributeList = value.AttributeList;
            // A new list is created on every call, so running GetData more than once never
            // duplicates the five rarity entries.
            RarityList = new List<SelectDropDown>();
            RarityList.Add(new SelectDropDown { Name = "Không có", Value = string.Empty });
            RarityList.Add(new SelectDropDown { Name = "N", Value = "N" });
            RarityList.Add(new SelectDropDown { Name = "R", Value = "R" });
            RarityList.Add(new SelectDropDown { Name = "SR", Value = "SR" });
            RarityList.Add(new SelectDropDown { Name = "UR", Value = "UR" });

            IsLoadding = false;
            StateHasChanged();
        }


        /// <summary>
        /// Change handler of the autocomplete: picking a suggestion loads that card immediately,
        /// without submitting the form. It always leaves create mode first. A blank key loads
        /// nothing, and a failed lookup sets currentItem to null, which hides the panel.
        /// </summary>
        private async Task OnChange(object value)
        {
            isCreateNewCard = false;
            var Key = value.ToString();

            if (!string.IsNullOrEmpty(Key) && !string.IsNullOrWhiteSpace(Key))
            {
                try
                {
                    if (IsRushDuel)
                    {
                        // The picked text goes through NameUltilities.FixName before the lookup,
                        // as in SearchFor, and the catalogue follows IsRushDuel.
                        currentItem = await _cardService.GetSingleRushCard(NameUltilities.FixName(Key));
                    }
                    else
                    {
                        currentItem = await _cardService.GetSingleCard(NameUltilities.FixName(Key));
                    }
                }
                catch (Exception)
                {
                    currentItem = null;
                }
            }
        }

        /// <summary>
        /// Saves currentItem through one of four calls: IsRushDuel picks the catalogue, and
        /// isCreateNewCard picks add versus update. Any exception skips every later step, including
        /// the create-mode reset, and calls the error script; otherwise the success script runs
        /// last.
        /// </summary>
        public async Task SaveChanges()
        {
            await Task.Delay(1);

            try
            {
                if (IsRushDuel)
                {
                    if (isCreateNewCard)
                    {
                        await _cardService.AddNewRushCard(currentItem);
                    }
                    else
                    {
                        await _cardService.UpdateRushCard(currentItem);
                    }
                }
                else
                {
                    if (isCreateNewCard)
                    {
                        await _cardService.AddNewCard(currentItem);
                    }
                    else
                    {
                        await _cardService.UpdateCard(currentItem);
                    }
                }

                // After an add, a suggestion with the new Name and Type is registered. The page
                // then leaves create mode with a blank Card (CardId 0), which hides the panel, and
                // reloads the ban list. After an update the edited card stays on screen.
                if (isCreateNewCard)
                {
                    CardSuggestion cardSuggestion = new CardSuggestion
                    {
                        Name = currentItem.Name,
                        Type = currentItem.Type,
                        NameVietSub = string.Empty
                    };
                    await _cardService.AddNewCardSuggestion(cardSuggestion);
                    isCreateNewCard = false;
                    currentItem = new Card();
                    await GetSuggestionAndBanList();
                }

                await JSRuntime.InvokeVoidAsync("AddingSuccess");
            }
            catch (Exception)
            {
                await JSRuntime.InvokeVoidAsync("SomethingWentWrong");
            }
        }

        /// <summary>
        /// Submitting the search form leaves create mode, as OnChange does, and looks the card up
        /// in the selected catalogue (GetSingleCard or GetSingleRushCard) with the FixName result.
        /// If it fails, currentItem becomes null and the panel hides.
        /// </summary>
        public async Task SearchFor()
        {
            isCreateNewCard = false;
            // The flag is rendered before the lookup starts so the search button shows its loading
            // content during the await.
            _isButtonLoading = true;
            StateHasChanged();
            try
            {
                if (IsRushDuel)
                {
                    currentItem = await _cardService.GetSingleRushCard(NameUltilities.FixName(search.SearchString));
                }
                else
                {
                    currentItem = await _cardService.GetSingleCard(NameUltilities.FixName(search.SearchString));
                }
            }
            catch (Exception)
            {
                currentItem = null;
            }

            // Clearing the flag takes effect in the render Blazor performs after the submit
            // handler completes.
            _isButtonLoading = false;
        }


        /// <summary>
        /// Create mode. It switches the panel between read-only display and new-card inputs and
        /// makes SaveChanges add rather than update. Only CreateNewCard sets it to true; lookups,
        /// catalogue switches, NewCard and a successful add all clear it.
        /// </summary>
        public bool isCreateNewCard;

        /// <summary>
        /// Selects the Rush Duel catalogue for suggestions, lookups and saves. It is bound to the
        /// select bar at the top of the page.
        /// </summary>
        public bool IsRushDuel = false;

        /// <summary>
        /// Drives the IsLoading state of the search submit button during SearchFor.
        /// </summary>
        bool _isButtonLoading;

        /// <summary>
        /// Runs only after the first render, when the DOM exists and JS interop is available. It
        /// loads the lists, re-renders with them, then calls the page's scroll navigation script.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                await GetData();
                StateHasChanged();
                await JSRuntime.InvokeVoidAsync("activateScrollNav");
            }
        }

        /// <summary>
        /// Child content of the search EditForm, rendered inside the form's own fragment, so its
        /// sequence numbers start at 0. The autocomplete matches suggestion names
        /// case-insensitively with Contains. It waits 700 ms after typing before raising LoadData,
        /// and its Change event loads a picked card at once. Its value is bound to
        /// search.SearchString so a submit can search typed text.
        /// </summary>
        private void RenderSearchForm(RenderTreeBuilder builder)
        {
            builder.OpenComponent<RadzenAutoComplete>(0);
            builder.AddAttribute(1, "Placeholder", "Nhập lá bài mà bạn muốn tìm");
            builder.AddAttribute(2, "LoadData", EventCallback.Factory.Create<LoadDataArgs>(this, OnLoadData));
            builder.AddAttribute(3, "Data", suggestion);
            builder.AddAttribute(4, "FilterCaseSensitivity", FilterCaseSensitivity.CaseInsensitive);
            builder.AddAttribute(5, "TextProperty", "Name");
            builder.AddAttribute(6, "FilterOperator", StringFilterOperator.Contains);
            builder.AddAttribute(7, "FilterDelay", 700);
            builder.AddAttribute(8, "class", "form-control");
            builder.AddAttribute(9, "Style", "margin-bottom:20px;width:100%;line-height: 0.5;padding: 0.3rem 0rem;border-radius: 5px;margin-left:1px");
            builder.AddAttribute(10, "Change", EventCallback.Factory.Create<object>(this, OnChange));
            builder.AddAttribute(11, "Value", search.SearchString);
            builder.AddAttribute(12, "ValueChanged", EventCallback.Factory.Create<string>(this, searchString => search.SearchString = searchString));
            builder.AddAttribute(13, "ValueExpression", (Expression<Func<string>>)(() => search.SearchString));
            builder.CloseComponent();

            // A submit-type button, so clicking it submits the EditForm and, if valid, runs
            // SearchFor.
            builder.OpenComponent<LoadingButton>(14);
            builder.AddAttribute(15, "IsLoading", _isButtonLoading);
            builder.AddAttribute(16, "class", "btn btn-primary btn-block");
            builder.AddAttribute(17, "Type", ButtonTypes.Submit);
            builder.AddAttribute(18, "Content", (RenderFragment)(content => content.AddMarkupContent(19, "<i class=\"fas fa-paper-plane\"></i> Search")));
            builder.AddAttribute(20, "LoadingContent", (RenderFragment)(loading => loading.AddMarkupContent(21, LoadingMarkup)));
            builder.CloseComponent();
        }

        /// <summary>
        /// Renders a labelled Yes/No selector inside its own region, so its sequences 0 to 18 are
        /// scoped to the caller's sequence. Yes maps to true and No to false. The setter writes the
        /// choice back to the caller's property.
        /// </summary>
        private void RenderYesNoRow(RenderTreeBuilder builder, int sequence, string label, bool value, Action<bool> setter, Expression<Func<bool>> valueExpression)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row mt-2");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "col-md-3");
            builder.OpenElement(4, "p");
            builder.AddContent(5, label);
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "col");
            builder.OpenComponent<RadzenSelectBar<bool>>(8);
            builder.AddAttribute(9, "Value", value);
            builder.AddAttribute(10, "ValueChanged", EventCallback.Factory.Create<bool>(this, setter));
            builder.AddAttribute(11, "ValueExpression", valueExpression);
            builder.AddAttribute(12, "Items", (RenderFragment)(items =>
            {
                items.OpenComponent<RadzenSelectBarItem>(13);
                items.AddAttribute(14, "Text", "Yes");
                items.AddAttribute(15, "Value", true);
                items.CloseComponent();
                items.OpenComponent<RadzenSelectBarItem>(16);
                items.AddAttribute(17, "Text", "No");
                items.AddAttribute(18, "Value", false);
                items.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Renders a label beside a drop-down. The drop-down opens its own nested region at
        /// sequence 8, so its numbering does not clash with this row's.
        /// </summary>
        private void RenderDropDownRow(RenderTreeBuilder builder, int sequence, string label, IEnumerable data, string value, Action<string> setter, Expression<Func<string>> valueExpression)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row mt-2");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "col-md-3");
            builder.OpenElement(4, "p");
            builder.AddContent(5, label);
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "col");
            RenderDropDown(builder, 8, data, value, setter, valueExpression);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Renders a filterable, clearable drop-down whose items show their Name property and bind
        /// their Value property as a string. The Placeholder attribute is added only when one is
        /// given; skipping sequence 5 in that case is valid because sequences only need to
        /// increase.
        /// </summary>
        private void RenderDropDown(RenderTreeBuilder builder, int sequence, IEnumerable data, string value, Action<string> setter, Expression<Func<string>> valueExpression, string placeholder = null)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<RadzenDropDown<string>>(0);
            builder.AddAttribute(1, "AllowFiltering", true);
            builder.AddAttribute(2, "FilterCaseSensitivity", FilterCaseSensitivity.CaseInsensitive);
            builder.AddAttribute(3, "AllowClear", true);
            builder.AddAttribute(4, "Style", "width:100%");
            if (placeholder != null)
            {
                builder.AddAttribute(5, "Placeholder", placeholder);
            }
            builder.AddAttribute(6, "TextProperty", "Name");
            builder.AddAttribute(7, "ValueProperty", "Value");
            builder.AddAttribute(8, "Data", data);
            builder.AddAttribute(9, "Value", value);
            builder.AddAttribute(10, "ValueChanged", EventCallback.Factory.Create<string>(this, setter));
            builder.AddAttribute(11, "ValueExpression", valueExpression);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Renders a label and value pair as an inline list in one column. When listStyle is null,
        /// the string overload of AddAttribute omits the style attribute from the element. The
        /// value is an object, so numbers such as ATK or CardId are written through their ToString
        /// text.
        /// </summary>
        private void RenderInfoColumn(RenderTreeBuilder builder, int sequence, string columnClass, string listClass, string listStyle, string labelItemClass, string valueItemClass, string label, object value)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", columnClass);
            builder.OpenElement(2, "ul");
            builder.AddAttribute(3, "class", listClass);
            builder.AddAttribute(4, "style", listStyle);
            builder.OpenElement(5, "li");
            builder.AddAttribute(6, "class", labelItemClass);
            builder.OpenElement(7, "h6");
            builder.AddContent(8, label);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddContent(9, " ");
            builder.OpenElement(10, "li");
            builder.AddAttribute(11, "class", valueItemClass);
            builder.OpenElement(12, "p");
            builder.OpenElement(13, "strong");
            builder.AddContent(14, value);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Renders a labelled number input whose value is formatted and parsed with the invariant
        /// culture. This keeps the text the same whatever culture the browser session uses; for
        /// example, 2500 always appears as "2500".
        /// </summary>
        private void RenderNumberInput(RenderTreeBuilder builder, int sequence, string label, int value, Action<int> setter)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "label");
            builder.AddContent(1, label);
            builder.CloseElement();
            builder.OpenElement(2, "input");
            builder.AddAttribute(3, "class", "form-control");
            builder.AddAttribute(4, "placeholder", label);
            builder.AddAttribute(5, "type", "number");
            builder.AddAttribute(6, "value", BindConverter.FormatValue(value, CultureInfo.InvariantCulture));
            builder.AddAttribute(7, "onchange", EventCallback.Factory.CreateBinder(this, setter, value, CultureInfo.InvariantCulture));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Renders a labelled text input for an integer column. The value is formatted and parsed
        /// with the current culture, and the input has no number type, so the browser accepts any
        /// text.
        /// </summary>
        private void RenderNumberColumn(RenderTreeBuilder builder, int sequence, string label, int value, Action<int> setter)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "col");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "row");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "col");
            builder.AddContent(6, label);
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(7, "input");
            builder.AddAttribute(8, "value", BindConverter.FormatValue(value));
            builder.AddAttribute(9, "onchange", EventCallback.Factory.CreateBinder(this, setter, value));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }
    }
}
