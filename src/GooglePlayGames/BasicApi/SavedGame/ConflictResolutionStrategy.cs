/*
 * Named strategies for picking between conflicting saves: playtime, original or unmerged.
 */
namespace GooglePlayGames.BasicApi.SavedGame {
    public enum ConflictResolutionStrategy {
        UseLongestPlaytime,
        UseOriginal,
        UseUnmerged,
    }
}
