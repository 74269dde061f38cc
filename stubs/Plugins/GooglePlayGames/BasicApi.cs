// Stands in for GooglePlayGames.BasicApi and its SavedGame namespace, which GPGSManager only names in usings.
namespace GooglePlayGames.BasicApi {
	// A namespace exists only with a type in it; this empty one makes the using legal.
	static class NamespaceMarker { }
}

namespace GooglePlayGames.BasicApi.SavedGame {
	// A namespace exists only with a type in it; this empty one makes the using legal.
	static class NamespaceMarker { }
}
