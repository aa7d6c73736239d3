/*
 * Carries no behaviour; Start and Update are empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupKetQuaController : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}
}
