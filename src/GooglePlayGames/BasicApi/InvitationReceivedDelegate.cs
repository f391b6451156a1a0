/*
 * Delegate signature taking a received Invitation and a shouldAutoAccept flag.
 */
namespace GooglePlayGames.BasicApi {
    using GooglePlayGames.BasicApi.Multiplayer;

    public delegate void InvitationReceivedDelegate(Invitation invitation, bool shouldAutoAccept);
}
