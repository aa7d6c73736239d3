/*
 * Ties the panel's visibility to this popup: enabling the popup shows the panel, and disabling it
 * hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupController : MonoBehaviour
{
	public GameObject panel;

	private void Start()
	{
	}

	private void Update()
	{
	}

	private void OnDisable()
	{
		panel.SetActive(false);
	}

	private void OnEnable()
	{
		panel.SetActive(true);
	}
}
