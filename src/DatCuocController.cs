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
		float areaWidth = gameObject.GetComponent<RectTransform>().rect.width;
		float areaHeight = gameObject.GetComponent<RectTransform>().rect.height;
		// Half the area's width and height after trimming 28 units, which keeps the scatter 14
		// units inside each edge. A 228-wide area gives offsets of about ±100.
		float deltaX = (areaWidth - 28f) / 2f;
		float deltaY = (areaHeight - 28f) / 2f;
		Debug.Log("chipWidth: " + width);
		Debug.Log("chipHeight: " + height);
		Debug.Log("width: " + areaWidth);
		Debug.Log("height: " + areaHeight);
		Debug.Log("deltaX: " + deltaX);
		Debug.Log("deltaY: " + deltaY);
		Vector3 position = gameObject.transform.position;
		Debug.Log("position.x: " + position.x);
		Debug.Log("position.y: " + position.y);
		// Random.Next excludes its upper bound, so after truncation to int the offsets run from
		// -deltaX up to deltaX - 1.
		position.x += random.Next((int)-deltaX, (int)deltaX);
		position.y += random.Next((int)-deltaY, (int)deltaY);
		Debug.Log("position.x: " + position.x);
		Debug.Log("position.y: " + position.y);
		GameObject chip = UnityEngine.Object.Instantiate(currentChipObject, position, currentChipObject.transform.rotation);
		// SetParent keeps the world position chosen above, so the new chip stays where it was
		// placed and now belongs to this area.
		chip.GetComponent<RectTransform>().SetParent(gameObject.GetComponent<RectTransform>());
	}
}
