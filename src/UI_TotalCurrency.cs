using UnityEngine;
using TMPro;

/// <summary>
/// Shows a currency total; a change plays the counter animation, whose end shows the new value.
/// </summary>
public class UI_TotalCurrency : MonoBehaviour {

	public TotalCurrency totalCurrency;

	private TextMeshProUGUI text;
	private Animator animator;
	private int lastTotal = -1;

	private void Start() {
		text = GetComponentInChildren<TextMeshProUGUI>();
		animator = GetComponent<Animator>();
		if (totalCurrency == null) {
			totalCurrency = GetComponent<TotalCurrency>();
		}
		if (totalCurrency == null) {
			totalCurrency = FindObjectOfType<TotalCurrency>();
		}
	}

	private void Update() {
		if (totalCurrency == null || totalCurrency.Total == lastTotal) {
			return;
		}

		lastTotal = totalCurrency.Total;
		if (animator != null) {
			animator.SetTrigger("OnCounterChanged");
		} else {
			OnCounterComplete();
		}
	}

	/// <summary>
	/// Called by OnCounterChangedState when the counter animation ends.
	/// </summary>
	public void OnCounterComplete() {
		text.text = totalCurrency.Total.ToString();
	}
}
