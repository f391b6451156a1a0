/*
 * Read-only saved-game metadata: open flag, filename, description, cover image URL, playtime and
 * last-modified time.
 */
namespace GooglePlayGames.BasicApi.SavedGame {
    using System;

    public interface ISavedGameMetadata
    {
        bool IsOpen { get; }

        string Filename { get; }

        string Description { get; }

        string CoverImageURL { get; }

        TimeSpan TotalTimePlayed { get; }

        DateTime LastModifiedTimestamp { get; }
    }
}
