using UnityEngine;

/// <summary>
/// A tap button skin.
/// </summary>
public class TapButtonSkin : Skin {
}
