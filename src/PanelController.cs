/*
 * Activates or deactivates its own GameObject. show still works while the object is inactive,
 * because it is called on the component directly.
 */
using UnityEngine;

public class PanelController : MonoBehaviour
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
