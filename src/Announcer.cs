using UnityEngine;

/// <summary>
/// Holds the announcement that the announcement animator states show next.
/// </summary>
public class Announcer : MonoBehaviour {
	public UI_Announcement latestAnnouncement;
	public UI_Announcement LatestAnnouncement { get { return latestAnnouncement; } }
}
