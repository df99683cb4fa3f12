using UnityEngine;

/// <summary>
/// A daily reward prefab: coins added to the coin total, or a skin given.
/// </summary>
public class RewardItem : MonoBehaviour {

	public bool isCoin;
	public int amount;
	public Skin skin;
	public string detailedName;
	public string displayName;
	public Sprite icon;

	public void OnGet() {
		if (isCoin) {
			TotalCurrency.Add("coin", amount);
		} else {
			skin.OnGet();
		}
	}
}
