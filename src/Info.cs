using UnityEngine;

/// <summary>
/// Display info of a skin: its icon.
/// </summary>
public class Info : MonoBehaviour {

	public Sprite icon;
}
