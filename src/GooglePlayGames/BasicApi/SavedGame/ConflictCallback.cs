/*
 * Callback receiving a resolver, plus original and unmerged saved-game metadata and bytes.
 */
namespace GooglePlayGames.BasicApi.SavedGame {
    public delegate void ConflictCallback(IConflictResolver resolver, ISavedGameMetadata original, byte[] originalData, ISavedGameMetadata unmerged, byte[] unmergedData);
}
