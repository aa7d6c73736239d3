/*
 * Turns its own GameObject on with show and off with hide. Both calls reach the component even
 * while the object is inactive.
 */
using UnityEngine;

public class PanelDiaController : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}

	public void show()
	{
		gameObject.SetActive(true);
	}

	public void hide()
	{
		gameObject.SetActive(false);
	}
}
