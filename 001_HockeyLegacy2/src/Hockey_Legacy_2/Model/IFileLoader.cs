/*
 * Declares the file access the model goes through. Each data set (players, rosters, teams, picks,
 * rookies, game schedules, statistics and per-country first and last name lists) has its own
 * method that returns a Stream. Two custom loaders return strings instead. The last four members
 * return a base path, list the files in a folder, give last-modified times and delete by path.
 */
using System;
using System.IO;

namespace Hockey_Legacy_2.Model
{
    public interface IFileLoader
    {
        /// <summary>
        /// Unlike the other loaders, these two give back text as a string, not a Stream.
        /// </summary>
        string LoadCustomPick();
        string LoadCustomPlayer();
        Stream LoadRookie();
        Stream LoadPlayers();
        Stream LoadRoster();
        Stream LoadTeams();
        Stream LoadJersey();
        Stream LoadPicks();
        Stream LoadOriginalPicks();
        Stream LoadOriginalRookies();
        Stream LoadGames2019();
        Stream LoadGames2018();
        Stream LoadGames2017();
        Stream LoadGames31();
        Stream LoadGames32();
        Stream LoadCanadaName();
        Stream LoadCanadaFirstname();
        Stream LoadUsaName();
        Stream LoadUsaFirstname();
        Stream LoadFinlandName();
        Stream LoadFinlandFirstname();
        Stream LoadSwedenName();
        Stream LoadSwedenFirstname();
        Stream LoadRussiaName();
        Stream LoadRussiaFirstname();
        Stream LoadCzechName();
        Stream LoadCzechFirstname();
        Stream LoadStats();
        Stream LoadSwitzerlandFirstname();
        Stream LoadSwitzerlandLastname();
        Stream LoadSlovakiaFirstname();
        Stream LoadSlovakiaLastname();
        Stream LoadGermanyFirstname();
        Stream LoadGermanyLastname();
        Stream LoadDenmarkFirstname();
        Stream LoadDenmarkLastname();

        string Path();
        string[] GetFiles(string folder);
        DateTime[] GetFilesLastModify(string path);
        void Delete(string path);
    }
}
