/*
 * Creates one UI_Level entry for each level in the opened level pack, once, as soon as a loaded
 * Levels object with an opened pack exists.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UI_Levels : MonoBehaviour
{
	public UI_Level prefab;
	private Levels levels;
	private bool refreshed;


	#region internal

	List<UI_Level> uiLevels = new List<UI_Level>();

	#endregion



	// Update is called once per frame
	void Update ()
	{
		// Refresh sets this flag before it builds anything, so the search and the creation of
		// entries happen only once.
		if(refreshed)
		{
			return;
		}
		
		// Until the conditions are met, Levels is searched for again every frame.
		levels = FindObjectOfType<Levels>();
		if(levels == null || !levels.Loaded || levels.OpenedLevelPack == null)
		{
			return;
		}
		
		Refresh();
	}



	void Refresh()
	{
		refreshed = true;
		foreach(Level l in levels.OpenedLevelPack.Levels)
		{
			UI_Level u = Instantiate<UI_Level>(prefab);
			u.Attach(l);
			// Flags only the entry whose level is the current level.
			u.isCurrent = (l == levels.CurrentLevel);
			u.transform.SetParent(this.transform);
			
			uiLevels.Add(u);
		}
	}
	

}
