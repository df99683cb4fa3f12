// Stand-in for Unity's UI, event system and events, and TextMeshPro: the components the game's
// scripts use, holding their values; nothing is drawn.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events {

	public delegate void UnityAction();

	public class UnityEvent {
		private readonly List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call) {
			listeners.Add(call);
		}

		public void RemoveListener(UnityAction call) {
			listeners.Remove(call);
		}

		public void Invoke() {
			foreach (UnityAction call in listeners.ToArray()) {
				call();
			}
		}
	}
}

namespace UnityEngine.EventSystems {

	/// <summary>
	/// Base of the UI components.
	/// </summary>
	public class UIBehaviour : MonoBehaviour {
	}

	public interface IPointerDownHandler {
		void OnPointerDown(PointerEventData eventData);
	}

	public class PointerEventData {
	}
}

namespace UnityEngine.UI {

	public class Image : UIBehaviour {
		public Sprite sprite;

		public void SetNativeSize() {
		}
	}

	public class Text : UIBehaviour {
		public string text;
	}

	public class Button : UIBehaviour {
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
		public bool interactable = true;

		public class ButtonClickedEvent : UnityEvent {
		}
	}

	public class Toggle : UIBehaviour {
		public bool isOn;
	}

	/// <summary>
	/// There is no layout here: a rebuild is only logged.
	/// </summary>
	public static class LayoutRebuilder {
		public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) {
			Debug.Log("Layout rebuilt: " + layoutRoot.name);
		}
	}
}

namespace TMPro {

	public class TextMeshProUGUI : UIBehaviour {
		public string text;
	}
}
