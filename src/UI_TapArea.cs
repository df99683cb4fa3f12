/*
 * Raises onTap as soon as a pointer presses down on this UI element, not on release.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;


public class UI_TapArea : MonoBehaviour, IPointerDownHandler {
	public UnityEvent onTap;

	public void OnPointerDown(PointerEventData eventData)
	{
		if(onTap != null)
		{
			onTap.Invoke();
		}
	}
}
