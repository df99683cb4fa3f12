using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Text of a purchase or token display.
/// </summary>
public class UI_Text : MonoBehaviour {

	public Text text;
}
