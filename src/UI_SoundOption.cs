/*
 * Sound on/off option: it loads the saved setting into the toggle, mutes or unmutes all audio
 * through AudioListener.volume, swaps the check image sprite, and saves every change.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_SoundOption : MonoBehaviour {
	public Image checkImage;
	public Sprite on;
	public Sprite off;
	public Toggle toggle;

	AudioSource audioSource;

	private static string key = "isSoundOn";
	private bool isSoundOn = true;
	// Use this for initialization
	void Start () {
		if(toggle == null)
		{
			return;
		}
		
		// With no saved value the default is 1, so sound starts on.
		isSoundOn = PlayerPrefs.GetInt(key, 1) == 1;
		toggle.isOn = isSoundOn;
		RefreshImage();
		RefreshAudio();

		// audioSource is fetched after the first RefreshAudio, so Start plays no sound. Later
		// toggles play it as feedback.
		audioSource = GetComponent<AudioSource>();
	}

	public void OnToggled()
	{
		if(toggle == null)
		{
			return;
		}
		isSoundOn = toggle.isOn;
		RefreshImage();

		RefreshAudio();

		// Save
		PlayerPrefs.SetInt(key, isSoundOn ? 1 : 0);
		PlayerPrefs.Save();
	}

	void RefreshAudio()
	{
		AudioListener.volume = isSoundOn ? 1f : 0f;
		if(audioSource !=null)
		{
			audioSource.Play();
		}
	}

	void RefreshImage()
	{
		if(checkImage == null)
		{
			return;
		}
		
		if(isSoundOn)
		{
			// A missing sprite for the current state hides the image instead.
			if(on !=null)
			{
				checkImage.enabled = true;
				checkImage.sprite = on;
			}
			else
			{
				checkImage.enabled = false;
			}
		}
		else
		{
			if(off != null)
			{
				checkImage.enabled =true;
				checkImage.sprite = off;
			}
			else
			{
				checkImage.enabled = false;
			}
			
		}
	}
}
