using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Default remote config values, used until (or unless) remote values are fetched.
/// </summary>
public static class DefaultConfig {

	private static Dictionary<string, object> parameters = new Dictionary<string, object>() {
		{ "dailyRewards", "True" },
		{ "dailyRewardsConfig", "{\"rewards\":[{\"day\":1,\"item\":\"Rewards/Coins100\"},{\"day\":2,\"item\":\"Rewards/Coins200\"},{\"day\":3,\"item\":\"Rewards/BlockSkin\"}]}" }
	};
	public static Dictionary<string, object> Parameters { get { return parameters; } }
}
