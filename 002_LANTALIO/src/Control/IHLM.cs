/*
 * Declares the platform services that the shared code reaches through DependencyService. They
 * cover image and font loading, store and rating links, theme and status bar colour, logging, and
 * remote roster, namepack and purchase data. Roster and namepack queries return one string
 * dictionary per entry, which RosterStorage reads by key.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using LANTALIO.Control;
using LANTALIO.Enumerable;
using HLMCore.Model;
using Plugin.InAppBilling;
using SkiaSharp;
using Xamarin.Forms;

namespace LANTALIO.Control
{
    public interface IHLM
    {
        void LoadImage(int id);
        SKTypeface GetJerseyTypeFace();
        void SetActivePage(string name);
        void SetActiveButton(string name);
        void SetActiveDate(string name);
        void SetActiveTeam(string name);
        void SetInformation(string name);
        void SetTouchedButton(string name);
        void SetHistory(string name);
        void RateUs();
        void OpenApp(string appId);
        void StoreIAP();
        long GetStorageSpace();
        void LogException(string message);
        void ObserveForGameController();
        int GetBottomMargin();
        void SetStatusBarColor(Xamarin.Forms.Color color);
        /// <summary>
        /// The sync and async calls both report the operating system's light or dark setting.
        /// </summary>
        VisualTheme GetOperatingSystemTheme();

        Task<VisualTheme> GetOperatingSystemThemeAsync();
        void FirestoreUpload(Object doc, string collection);
        Task<bool> CheckIfUserExists(string email, string username);
        Task<string> GetUsername(string email);
        Task UpdateDownloadCount(string collection, string documentId);

        /// <summary>
        /// RosterStorage calls this with pending false and reads author, url, name, description,
        /// download, size, date and id from each dictionary; namepack entries are read the same way
        /// without date.
        /// </summary>
        Task<List<Dictionary<string, string>>> GetRosters(bool pending);
        Task<List<string>> GetCredits();
        Task<List<Dictionary<string, string>>> GetNamepacks();
        string GetDownloadFolderPath();

        Task DeletePendingRoster(string id);
        Task UploadPendingRoster(RosterItem roster);
        Task UploadPurchase(string adCampaing, InAppBillingPurchase purchase, string metadata);
        void LogEvent(string eventId);
    }
}
