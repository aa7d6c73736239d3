/*
 * Runs a strip of five tabs. Each showTab method first resets every title colour and hides every
 * page, then highlights its own title and shows its own page, so exactly one page stays visible.
 * Any title or tab may be left unassigned, because every access is null-checked. Start opens tab
 * 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class TabController : MonoBehaviour
{
	public GameObject title1;

	public GameObject title2;

	public GameObject title3;

	public GameObject title4;

	public GameObject title5;

	/// <summary>
	/// Colours for idle and selected titles. Set both in the inspector, because an unset Color
	/// defaults to transparent black.
	/// </summary>
	public Color normalColor;

	public Color selectedColor;

	public GameObject tab1;

	public GameObject tab2;

	public GameObject tab3;

	public GameObject tab4;

	public GameObject tab5;

	private void Start()
	{
		showTab1(true);
	}

	/// <summary>
	/// Resets all titles and pages; each caller then re-enables exactly one of them.
	/// </summary>
	private void hideAllTabs()
	{
		if (title1 != null)
		{
			title1.GetComponent<Text>().color = normalColor;
		}
		if (title2 != null)
		{
			title2.GetComponent<Text>().color = normalColor;
		}
		if (title3 != null)
		{
			title3.GetComponent<Text>().color = normalColor;
		}
		if (title4 != null)
		{
			title4.GetComponent<Text>().color = normalColor;
		}
		if (title5 != null)
		{
			title5.GetComponent<Text>().color = normalColor;
		}
		if (tab1 != null)
		{
			tab1.SetActive(false);
		}
		if (tab2 != null)
		{
			tab2.SetActive(false);
		}
		if (tab3 != null)
		{
			tab3.SetActive(false);
		}
		if (tab4 != null)
		{
			tab4.SetActive(false);
		}
		if (tab5 != null)
		{
			tab5.SetActive(false);
		}
	}

	/// <summary>
	/// Acts only when isChecked is true. An unchecked call leaves everything as it is, so the order
	/// in which toggle events arrive does not change the result.
	/// </summary>
	public void showTab1(bool isChecked)
	{
		if (isChecked)
		{
			hideAllTabs();
			if (title1 != null)
			{
				title1.GetComponent<Text>().color = selectedColor;
			}
			if (tab1 != null)
			{
				tab1.SetActive(true);
			}
		}
	}

	public void showTab2(bool isChecked)
	{
		if (isChecked)
		{
			hideAllTabs();
			if (title2 != null)
			{
				title2.GetComponent<Text>().color = selectedColor;
			}
			if (tab2 != null)
			{
				tab2.SetActive(true);
			}
		}
	}

	public void showTab3(bool isChecked)
	{
		if (isChecked)
		{
			hideAllTabs();
			if (title3 != null)
			{
				title3.GetComponent<Text>().color = selectedColor;
			}
			if (tab3 != null)
			{
				tab3.SetActive(true);
			}
		}
	}

	public void showTab4(bool isChecked)
	{
		if (isChecked)
		{
			hideAllTabs();
			if (title4 != null)
			{
				title4.GetComponent<Text>().color = selectedColor;
			}
			if (tab4 != null)
			{
				tab4.SetActive(true);
			}
		}
	}

	public void showTab5(bool isChecked)
	{
		if (isChecked)
		{
			hideAllTabs();
			if (title5 != null)
			{
				title5.GetComponent<Text>().color = selectedColor;
			}
			if (tab5 != null)
			{
				tab5.SetActive(true);
			}
		}
	}
}
