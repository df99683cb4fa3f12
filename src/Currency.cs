using UnityEngine;

/// <summary>
/// A currency asset; its name (e.g. "coin") keys the saved total.
/// </summary>
public class Currency : ScriptableObject {
}
