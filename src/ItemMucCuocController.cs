/*
 * Colours the label yellow while its toggle is checked and white otherwise. The text object must
 * carry a Text component.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemMucCuocController : MonoBehaviour
{
	public GameObject text;

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void toggle(bool isChecked)
	{
		if (isChecked)
		{
			text.GetComponent<Text>().color = Color.yellow;
		}
		else
		{
			text.GetComponent<Text>().color = Color.white;
		}
	}
}
