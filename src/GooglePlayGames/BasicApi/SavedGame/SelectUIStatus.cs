/*
 * Saved-game selection UI results: two positive outcome codes and four negative error codes.
 */
namespace GooglePlayGames.BasicApi.SavedGame {
    public enum SelectUIStatus
    {
        SavedGameSelected = 1,
        UserClosedUI = 2,
        InternalError = -1,
        TimeoutError = -2,
        AuthenticationError = -3,
        BadInputError = -4
    }
}
