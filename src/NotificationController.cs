/*
 * Shows a notification that opens vertically after 0.4 s over 0.2 s, stays for 2 s, then collapses
 * over 0.4 s. The object is destroyed 1 s after the collapse begins.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class NotificationController : MonoBehaviour
{    

    [SerializeField]
    private Text contentText;

	// Use this for initialization
	void Start ()
    {
        StartCoroutine(showNotification());
	}
    
    IEnumerator showNotification(){

        // set default value
        gameObject.transform.localScale = new Vector3(1,0,-2);

        yield return new WaitForSeconds(0.4f);
        TweenScale twscale=TweenScale.Begin(this.gameObject,0.2f, new Vector3(1f,1f , -2f));
        twscale.onFinished.Clear();

        EventDelegate.Add(twscale.onFinished, hideNotification);
    }

    void hideNotification(){
        StartCoroutine(autoHideNotification());
    }

    IEnumerator autoHideNotification(){
        yield return new WaitForSeconds(2);
        // Keeps the current x scale so only the height shrinks.
        TweenScale twscale=TweenScale.Begin(this.gameObject,0.4f, new Vector3(gameObject.transform.localScale.x,0f , -2f));
        twscale.onFinished.Clear();
        Destroy(this.gameObject, 1f);
    }

    public void ChangeContent(string newContent){

        contentText.text = newContent;
    }
}
