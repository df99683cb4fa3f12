/*
 * Shows levelName and waveName as two lines on this object's Text and rewrites them every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_LevelWaveTitle : MonoBehaviour {
	public string levelName;
	public string waveName;

	Text text;
	void Start()
	{
		text = GetComponent<Text>();
	}

	void Update()
	{
		// Does nothing until Start has found a Text component.
		if(text == null)
		{
			return;
		}

		text.text = levelName + "\n" + waveName;
	}
}
