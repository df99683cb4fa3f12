using UnityEngine;

/// <summary>
/// A block skin.
/// </summary>
public class BlockSkin : Skin {
}
