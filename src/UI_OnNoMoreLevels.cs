/*
 * Enables or disables every UIBehaviour on this object according to whether a current level
 * exists. The result is inverted when invert is set, and it is applied again whenever hasLevels
 * changes.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Turn a component on or off based on a level listing
/// </summary>
public class UI_OnNoMoreLevels : MonoBehaviour {
	public bool invert;
	private bool prev;
	public bool hasLevels = true;

	void Start()
	{
		Levels levels = FindObjectOfType<Levels>();
		if(levels !=null && levels.Loaded)
		{
			// Without a loaded Levels object, the object acts as if levels remain.
			prev = hasLevels = (levels.CurrentLevel !=null);
		}
		else
			prev = hasLevels = true;
		
		Refresh();
	}

	void Update()
	{
		// prev holds the last applied value, so Refresh runs only when hasLevels changes.
		if(prev == hasLevels)
		{
			return;
		}

		prev = hasLevels;
		Refresh();
	}

	void Refresh()
	{
		UIBehaviour[] behaviours = GetComponents<UIBehaviour>();
		foreach(UIBehaviour b in behaviours)
		{
			b.enabled  = invert ? !hasLevels : hasLevels;
		}
	}
}
