/*
 * Swaps this object's Image between three assigned sprites. Each setter is also on the component's
 * context menu, so each look can be tried in the editor. Requires an Image on the same object.
 */
using UnityEngine;
using UnityEngine.UI;

public class OCuocTXController : MonoBehaviour
{
	public Sprite spriteDefault;

	public Sprite spriteCuoc;

	public Sprite spriteVe;

	private void Start()
	{
	}

	private void Update()
	{
	}

	[ContextMenu("set Sprite Default")]
	public void setSpriteDefault()
	{
		GetComponent<Image>().sprite = spriteDefault;
	}

	[ContextMenu("set Sprite Cuoc")]
	public void setSpriteCuoc()
	{
		GetComponent<Image>().sprite = spriteCuoc;
	}

	[ContextMenu("set Sprite Ve")]
	public void setSpriteVe()
	{
		GetComponent<Image>().sprite = spriteVe;
	}
}
