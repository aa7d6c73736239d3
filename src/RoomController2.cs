/*
 * Flips isTangDan on each click and updates the arrow sprite and caption to match. The flag starts
 * false, so the first click sets it and shows arrow_top with its caption.
 */
using UnityEngine;
using UnityEngine.UI;

public class RoomController2 : MonoBehaviour
{
	private bool isTangDan;

	public GameObject icon_arrow;

	public GameObject text;

	public Sprite arrow_top;

	public Sprite arrow_bot;

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void toggle()
	{
		if (!isTangDan)
		{
			isTangDan = true;
			icon_arrow.GetComponent<Image>().sprite = arrow_top;
			text.GetComponent<Text>().text = "TĂNG DẦN";
		}
		else
		{
			isTangDan = false;
			icon_arrow.GetComponent<Image>().sprite = arrow_bot;
			text.GetComponent<Text>().text = "GIẢM DẦN";
		}
	}
}
