/*
 * Drops a copy of the selected chip onto this betting area at a random spot inside it. DatCuoc
 * reads ChipController.CurrentChipObject, so a ChipController must have run its Start, or a chip
 * must have been picked, before this is called.
 */
using System;
using UnityEngine;

public class DatCuocController : MonoBehaviour
{
	public GameObject parent;

	private System.Random random = new System.Random();

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void DatCuoc()
	{
		Debug.Log(ChipController.CurrentChipObject.name);
		GameObject currentChipObject = ChipController.CurrentChipObject;
		float width = currentChipObject.GetComponent<RectTransform>().rect.width;
		float height = currentChipObject.GetComponent<RectTransform>().rect.height;
		float width2 = base.gameObject.GetComponent<RectTransform>().rect.width;
		float height2 = base.gameObject.GetComponent<RectTransform>().rect.height;
		// Half the area's width and height after trimming 28 units, which keeps the scatter 14
		// units inside each edge. A 228-wide area gives offsets of about ±100.
		float num = (width2 - 28f) / 2f;
		float num2 = (height2 - 28f) / 2f;
		Debug.Log("chipWidth: " + width);
		Debug.Log("chipHeight: " + height);
		Debug.Log("width: " + width2);
		Debug.Log("height: " + height2);
		Debug.Log("deltaX: " + num);
		Debug.Log("deltaY: " + num2);
		Vector3 position = base.gameObject.transform.position;
		Debug.Log("position.x: " + position.x);
		Debug.Log("position.y: " + position.y);
		// Random.Next excludes its upper bound, so after truncation to int the offsets run from
		// -num up to num - 1.
		position.x += random.Next((int)(0f - num), (int)num);
		position.y += random.Next((int)(0f - num2), (int)num2);
		Debug.Log("position.x: " + position.x);
		Debug.Log("position.y: " + position.y);
		GameObject gameObject = UnityEngine.Object.Instantiate(currentChipObject, position, currentChipObject.transform.rotation) as GameObject;
		// SetParent keeps the world position chosen above, so the new chip stays where it was
		// placed and now belongs to this area.
		gameObject.GetComponent<RectTransform>().SetParent(base.gameObject.GetComponent<RectTransform>());
	}
}
