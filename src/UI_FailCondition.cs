/*
 * On enable, writes the fail message of the last broken rule from Rules into this object's Text,
 * and leaves it unchanged when any of these is missing.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_FailCondition : MonoBehaviour
{
		void OnEnable()
		{
				Text text = GetComponent<Text>();
				if (text == null)
				{
						return;
				}

				Rules rules = FindObjectOfType<Rules>();
				if (rules == null || rules.LastBrokenRule == null)
				{
						return;
				}

				text.text = rules.LastBrokenRule.failMessageText;
		}
}
