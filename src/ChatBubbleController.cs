/*
 * Shows a chat message by turning the bubble from edge-on (90° about Y) to facing over 0.25 s,
 * then destroys the bubble 3 s after the turn ends.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChatBubbleController : MonoBehaviour {
	[SerializeField]
	private Text ChatText;

	public void ShowChatMsg(string msg){
		ChatText.text=msg;
		
		gameObject.transform.localRotation = Quaternion.Euler(new Vector3(0, 90, 0));
		
		TweenRotation tr = TweenRotation.Begin(gameObject, 0.25f, Quaternion.Euler(new Vector3(0, 0, 0)));
		tr.onFinished.Clear();
		EventDelegate.Add(tr.onFinished,rotateFinish);
	}
	void rotateFinish()
	{
		Destroy(gameObject,3);
	}
}
