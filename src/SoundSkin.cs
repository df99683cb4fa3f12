using UnityEngine;

/// <summary>
/// A sound effects skin.
/// </summary>
public class SoundSkin : Skin {
}
