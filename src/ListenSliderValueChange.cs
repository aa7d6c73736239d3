/*
 * Mirrors a slider into this object's Text as a whole percentage. Because the cast truncates, a
 * value of 42.7 shows as "42%". The listener is attached in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class ListenSliderValueChange : MonoBehaviour
{
	public GameObject sliderGameobject;

	private Slider slider;

	private void Start()
	{
		slider = sliderGameobject.GetComponent<Slider>();
		slider.onValueChanged.AddListener(delegate
		{
			onValueChange();
		});
	}

	public void onValueChange()
	{
		GetComponent<Text>().text = (int)slider.value + "%";
	}
}
