/*
 * Sizes the two padding elements beside a chat text once, in Start, each to one thirty-first of
 * the text's width; a text 310 units wide gives 10 per side. Later changes to the text's size are
 * not picked up.
 */
using UnityEngine;
using UnityEngine.UI;

public class FixChat : MonoBehaviour
{
	public GameObject paddingLeft;

	public GameObject paddingRight;

	public GameObject textChat;

	private void Start()
	{
		RectTransform rectTransform = (RectTransform)textChat.transform;
		float width = rectTransform.rect.width;
		float height = rectTransform.rect.height;
		Debug.Log(width);
		Debug.Log(height);
		float padding = width / 31f;
		Debug.Log(padding);
		paddingLeft.GetComponent<LayoutElement>().preferredWidth = padding;
		paddingRight.GetComponent<LayoutElement>().preferredWidth = padding;
	}

	private void Update()
	{
	}
}
