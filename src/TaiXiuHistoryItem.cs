/*
 * One dot in a tai/xiu history row: it can show a selection border and picks its sprite from a
 * round result.
 */
using UnityEngine;


public class TaiXiuHistoryItem : MonoBehaviour
{
	[SerializeField]
	GameObject
		boderSelect;
	[SerializeField]
	private Sprite Dot_Black;
	[SerializeField]
	private Sprite Dot_White;
	[SerializeField]
	private Sprite Dot_Gray;

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	public void SetSelect (bool select)
	{
		this.boderSelect.SetActive (select);
	}

	public void setHistoryTaiXiu (int result)
	{
		//0 xỉu // 1 tài
		if (result == 0) {
			// Each branch needs an ImageAdvanced component on this same object.
			this.GetComponent<UIWidgets.ImageAdvanced> ().sprite = Dot_Gray;
		} else if (result == 1) {
			this.GetComponent<UIWidgets.ImageAdvanced> ().sprite = Dot_Black;
		} else {
			// Any value other than 0 or 1 falls through to the white dot.
			this.GetComponent<UIWidgets.ImageAdvanced> ().sprite = Dot_White;
		}
	}
}
