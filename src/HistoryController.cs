/*
 * Opens popupKetQua on click; nothing in this class closes it again.
 */
using UnityEngine;
using UnityEngine.UI;

public class HistoryController : MonoBehaviour
{
	public GameObject popupKetQua;

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void onClick()
	{
		popupKetQua.SetActive(true);
	}
}
