/*
 * Disables the reporter's ReporterGUI component at start, and asks the reporter to show itself
 * when clicked.
 */
using UnityEngine;

public class ReporterButton : MonoBehaviour {

	public Reporter _Reporter;
	private ReporterGUI reporterGUI;

	public void Start() {
		this.reporterGUI = this._Reporter.GetComponent<ReporterGUI>();

		if (this.reporterGUI != null) {
			this.reporterGUI.enabled = false;
		}
	}

	public void OnClick() {
		this._Reporter.doShow();
	}
}
