using UnityEngine;

/// <summary>
/// A shot in flight; the level-cleared screen removes those left over.
/// </summary>
public class UI_Shot : MonoBehaviour {
}
