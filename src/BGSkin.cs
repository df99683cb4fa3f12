using UnityEngine;

/// <summary>
/// A background skin.
/// </summary>
public class BGSkin : Skin {
}
