// Stand-in for the Google Play Games plugin: empty declarations of the types that src/GooglePlayGames names and nothing calls.
namespace GooglePlayGames.BasicApi
{
	public interface OnStateLoadedListener { }
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
	public class TurnBasedMatch { }

	public class Invitation { }
}
