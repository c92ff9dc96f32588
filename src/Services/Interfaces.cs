/*
 * Contracts the page receives by injection. CardService implements both card interfaces, and
 * Program registers that one instance under each, so they share one file and one lock.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ZENRETIA2.Shared;

namespace InterfaceService.Services
{
    public interface ICardService
    {
        Task<ManageCardModel> GetManageCardModel();
        /// <summary>
        /// The only synchronous member; it returns the stored ban statuses as read.
        /// </summary>
        List<BanListInfo> GetDuelLinksBanList();
        Task<string> CreateToken();
        Task<Card> GetSingleCard(string name);
        Task<Card> GetSingleRushCard(string name);
        Task AddNewCard(Card card);
        Task AddNewRushCard(Card card);
        Task UpdateCard(Card card);
        Task UpdateRushCard(Card card);
        Task AddNewCardSuggestion(CardSuggestion cardSuggestion);
    }

    public interface ICardSuggestionService
    {
        Task<List<CardSuggestion>> SearchCardSuggestion(string filter);
        Task<List<CardSuggestion>> SearchRushCardSuggestion(string filter);
    }

    public interface IImageService
    {
        string DecodeFile(byte[] byteArray, string contentType, string url);
    }

    /// <summary>
    /// ClipboardService implements this over the circuit's IJSRuntime, which is why Program
    /// registers it scoped rather than as a singleton.
    /// </summary>
    public interface IClipboardService
    {
        Task WriteTextAsync(string text);
    }

    /// <summary>
    /// The page injects it and calls nothing on it.
    /// </summary>
    public interface IUploadService
    {
    }
}
