using UnityEngine;
using UnityEngine.UI;

public class ArrowFlash : MonoBehaviour
{
	public AnimationCurve flashCurve;
	
	Image img;

	void Awake()
	{
		img = GetComponent<Image>();
	}

	// Update is called once per frame
	private void Update()
	{
		// Time.time * 0.5 modulo 1 plays the curve once every two seconds.
		img.color = new Color(1, 1, 1, flashCurve.Evaluate((Time.time * .5f) % 1));
	}
}
