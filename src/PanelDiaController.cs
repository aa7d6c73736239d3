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
		base.gameObject.SetActive(value: true);
	}

	public void hide()
	{
		base.gameObject.SetActive(value: false);
	}
}
