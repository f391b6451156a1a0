/*
 * Interface whose single method takes the metadata picked to resolve a conflict.
 */
namespace GooglePlayGames.BasicApi.SavedGame
{
    public interface IConflictResolver {
        void ChooseMetadata(ISavedGameMetadata chosenMetadata);
    }
}
