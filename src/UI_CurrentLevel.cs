/*
 * Shows the name of the current level from Levels in a TextMeshPro label, rewriting it only when
 * the name changes, and starts that level on request.
 */
using UnityEngine;
using TMPro;

public class UI_CurrentLevel : MonoBehaviour
{
		public bool lockText = false;
		bool set = false;

		private TextMeshProUGUI text;
		private Levels levels;

		private string prev;

		void Start()
		{
				text = GetComponent<TextMeshProUGUI>();
				levels = FindObjectOfType<Levels>();
		}

		void Update()
		{
				// If we do not yet have any of our references, leave
				if (text == null || levels == null || levels.CurrentLevel == null)
				{
						return;
				}

				// With lockText set, the label keeps the first name written and ignores later
				// changes.
				if (set && lockText)
				{
						return;
				}

				string current = levels.CurrentLevel.name;
				if (prev != current)
				{
						text.text = levels.CurrentLevel.name;
						prev = current;
						set = true;
				}
		}

		public void PlayCurrentLevel()
		{
				if (levels == null || levels.CurrentLevel == null)
				{
						return;
				}

				levels.OnStartLevel(levels.CurrentLevel, false);
		}
}
