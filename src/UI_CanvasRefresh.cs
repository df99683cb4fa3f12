/*
 * Rebuilds the layout of this RectTransform half a second after Start or a Refresh call, and can
 * move the object to world y zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_CanvasRefresh : MonoBehaviour
{
		// Start is called before the first frame update
		void Start()
		{
				Refresh();
		}

		[ContextMenu("Refresh")]
		public void Refresh()
		{
				// Each call schedules its own delayed rebuild.
				Invoke("RefreshLayout", 0.5f);
		}

		private void RefreshLayout()
		{
				RectTransform tfm = GetComponent<RectTransform>();
				LayoutRebuilder.ForceRebuildLayoutImmediate(tfm);
		}

		public void ResetPosition()
		{
				RectTransform tfm = GetComponent<RectTransform>();
				if (tfm != null)
				{
						// Only y changes; x and z are kept.
						Vector3 newPos = new Vector3(tfm.position.x, 0f, tfm.position.z);

						tfm.position = newPos;
				}
		}
}
