/*
 * Declares btnGui and editText references but has no behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupChatController : MonoBehaviour
{
	private GameObject btnGui;

	private GameObject editText;

	private void Start()
	{
	}

	private void Update()
	{
	}
}
