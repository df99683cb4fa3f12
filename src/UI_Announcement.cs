using UnityEngine;

/// <summary>
/// An announcement shown over the game; its Animator plays it on "OnAnnounce".
/// </summary>
public class UI_Announcement : MonoBehaviour {
}
