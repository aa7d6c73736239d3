/*
 * Animates a dialog in and out with scale tweens. showDialog(true) activates it at half size,
 * overshoots to 1.05 times the game scale, then settles at 1 after a short delay.
 * showDialog(false) and CloseAction shrink it and deactivate it, or its parent, once the 0.2 s
 * tween has had time to finish.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class DialogManager : MonoBehaviour {
	[SerializeField]
	public Text contentText;

    public bool isDestroy;

	[SerializeField]
	public Button btnClose;

	[SerializeField]
	public Button btn1;

	[SerializeField]
	public Button btn2;

	public void showDialog(bool show){
        // Hiding a dialog that is already inactive does nothing, because Unity cannot start a
        // coroutine on an inactive object.
        if (!gameObject.activeSelf && !show)
        {
            return;
        }

		if (show) {
			gameObject.SetActive(show);
			gameObject.transform.localScale = new Vector3(0.5f,0.5f,0.5f);
			TweenScale twScale=TweenScale.Begin(this.gameObject,0.2f, new Vector3(1.05f*MPHelper.getGameScale(),1.05f*MPHelper.getGameScale() , 1f));
			twScale.onFinished.Clear();

			EventDelegate.Add(twScale.onFinished, OnFinishScaleDialog);

		} else {
			TweenScale twScale=TweenScale.Begin(this.gameObject,0.2f, new Vector3(0.3f,0.3f , 0.3f));
			twScale.onFinished.Clear();
			StartCoroutine(DeActiveGameObject());
		}
	}

	IEnumerator finishScale(){
		yield return new WaitForSeconds(0.04f);
		TweenScale twScale=TweenScale.Begin(this.gameObject,0.1f, new Vector3(1f*MPHelper.getGameScale(),1f*MPHelper.getGameScale() , 1f));
		twScale.onFinished.Clear();
	}

	void OnFinishScaleDialog(){
		StartCoroutine (finishScale ());
	}
	
	IEnumerator DeActiveGameObject(){
		yield return new WaitForSeconds(0.2f);
		gameObject.SetActive(false);
	}

	public void CloseAction(){
		TweenScale twScale=TweenScale.Begin(this.gameObject,0.2f, new Vector3(0.2f,0.2f, 0.2f));
		twScale.onFinished.Clear();
		if(gameObject.activeSelf){
            StartCoroutine(DeActiveParentGameObject());
        }
	}

	IEnumerator DeActiveParentGameObject(){
		yield return new WaitForSeconds(0.2f);
		gameObject.transform.parent.gameObject.SetActive(false);
        // With isDestroy set, the parent is destroyed after being hidden instead of being kept for
        // reuse.
        if(isDestroy){
            Destroy(gameObject.transform.parent.gameObject);
        }

	}
	
	
	public void setNotificationText(string msg){
		contentText.text =msg ;
	}
}
