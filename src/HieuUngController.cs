/*
 * Turns the assigned hu object on or off through showHU and hideHU.
 */
using UnityEngine;

public class HieuUngController : MonoBehaviour
{
	public GameObject hu;

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void showHU()
	{
		hu.SetActive(true);
	}

	public void hideHU()
	{
		hu.SetActive(false);
	}
}
