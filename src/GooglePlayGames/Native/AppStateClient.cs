/*
 * Internal interface to load or update a slot's state, reporting through an OnStateLoadedListener.
 */
namespace GooglePlayGames.Native {
    using GooglePlayGames.BasicApi;

    internal interface AppStateClient {
        void LoadState(int slot, OnStateLoadedListener listener);
        void UpdateState(int slot, byte[] data, OnStateLoadedListener listener);
    }
}
