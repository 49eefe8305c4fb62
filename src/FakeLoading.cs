/*
 * Drives a simulated progress bar that adds one unit to the slider every waitTime/50 seconds, and
 * shows the percentage when a text is assigned. CompleteLoading jumps the bar to its maximum.
 */
using UnityEngine;
using UnityEngine.UI;

public class FakeLoading : MonoBehaviour {

    public Slider Slider;
	public Text SliderText;

	public RtlText TipText;
	
	private float waitTime = 10;
	private float stepTimer;

    public FakeLoading() {}

	void Awake()
	{
		if (SliderText != null) {
			// This divides by 100, while Update divides by the slider's maxValue.
			SliderText.text = (Slider.value/100).ToString ("P0");
		}
	}

	void Start()
	{
		TipText.text = PomeloScript.Instance.TipText;
        // A wait of 12 s, for example, gives one step every 0.24 s, so 50 steps take the whole
        // wait.
        waitTime = Random.Range(10f,13f);
        stepTimer = waitTime / 50;
    }
	
	// Update is called once per frame
	void Update()
	{
		stepTimer -= Time.deltaTime;
		if (stepTimer <= 0) {
			Slider.value += 1;
			stepTimer = waitTime / 50;
		}

		if (SliderText != null) {
			SliderText.text = (Slider.value / Slider.maxValue).ToString ("P0");
		}
    }

	public void CompleteLoading() {
		Slider.value = Slider.maxValue;
	}
}
