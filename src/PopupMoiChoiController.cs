/*
 * Defines no behaviour; both lifecycle methods are empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupMoiChoiController : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}
}
