using UnityEngine;

/// <summary>
/// A skin the player can own and equip; ownership and the equipped skin of each kind are saved.
/// </summary>
public class Skin : MonoBehaviour {

	private static string ownedPrefix = "skin.";

	public bool isOwned;

	private void Awake() {
		isOwned = isOwned || PlayerPrefs.GetInt(ownedPrefix + name, 0) == 1;
	}

	public void OnGet() {
		isOwned = true;
		PlayerPrefs.SetInt(ownedPrefix + name, 1);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Equips the skin: its name is saved under its kind, e.g. "BlockSkin".
	/// </summary>
	public void Use() {
		PlayerPrefs.SetString(GetType().Name, name);
		PlayerPrefs.Save();
	}
}
