/*
 * Displays proficiency against a fixed 10000 maximum as an "n/max" label on num and as the fill
 * value of this object's UISlider, refreshed every frame.
 */
using UnityEngine;

public class GetProficiencyGuage : MonoBehaviour {

	public int proficiency = 5000;
	private int maxProficiency = 10000;
	private float progressBar;
	private UILabel label;
	public GameObject num;
	public GameObject Foreground;
	private UISlider uiSlider;

	// Use this for initialization
	void Start () {
		label = num.gameObject.GetComponent<UILabel> ();
		uiSlider = this.gameObject.GetComponent<UISlider> ();
		label.text = proficiency + @"/" + maxProficiency;
		progressBar = (float)proficiency / maxProficiency;;
	}

	// Update is called once per frame
	void Update () {
		// The cast comes first, or integer division gives 0: 5000 gives 0.5.
		progressBar = (float)proficiency / maxProficiency;;
		label.text = proficiency + @"/" + maxProficiency;
		uiSlider.value = progressBar;
	}
}
