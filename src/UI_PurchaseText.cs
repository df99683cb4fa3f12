using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the references for a purchase or token display; it has no behaviour of its own.
/// </summary>
public class UI_PurchaseText : MonoBehaviour 
{

	/// <summary>
	/// Shorthand for token return
	/// </summary>
	public UI_Text purchaseText;

	/// <summary>
	/// Icon of the token
	/// </summary>
	public Image iconImage;

	/// <summary>
	/// Background image based
	/// </summary>
	public Image backingImage;

	/// <summary>
	/// Backing image for fail/success states of reward offer
	/// </summary>
	public Sprite alternativeBacking;
}
