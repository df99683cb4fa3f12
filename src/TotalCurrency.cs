using UnityEngine;

/// <summary>
/// Saved total of a currency, kept in PlayerPrefs under "currency." and the currency name.
/// </summary>
public class TotalCurrency : MonoBehaviour {

	private static string keyPrefix = "currency.";

	public Currency currencyReference;

	public int Total { get { return PlayerPrefs.GetInt(keyPrefix + currencyReference.name, 0); } }

	public static void Add(string currency, int amount) {
		string key = keyPrefix + currency;
		PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key, 0) + amount);
		PlayerPrefs.Save();
	}
}
