/*
 * Handles clicks on sprite buttons by their GameObject name. It toggles the sound preference and
 * its icon, destroys the parent for the close button, or plays a short scale bounce and then
 * either starts the spin on the BG-tagged object or loads LuckySpinScene. Clicks that land on an
 * event-system UI element are ignored.
 */
using UnityEngine;

public class ButtonController : MonoBehaviour {
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void OnMouseDown() {
		// Stops a click on an overlaying UI element from also reaching this sprite.
		if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject() == true)
		{
			return;
		}
		if(gameObject.name=="sound_button"){
			
			Sprite my_sprite;
			
			// The stored value defaults to 1, so the first click turns sound off.
			if(PlayerPrefs.GetInt("sound",1) == 0){
				PlayerPrefs.SetInt ("sound",1);
                my_sprite = Resources.Load("Image/on_sound", typeof(Sprite)) as Sprite;
			}else{
				PlayerPrefs.SetInt ("sound",0);
                my_sprite = Resources.Load("Image/off_sound", typeof(Sprite)) as Sprite;
			}
			GetComponent<SpriteRenderer>().sprite = my_sprite;
		}
		
		else if(gameObject.name=="close_button")//thoát lopitjackpot
		{
			GameObject obj=transform.parent.gameObject;
			if(obj!=null){
				Destroy(obj);
			}
		}

        else if(gameObject.name=="btnspin") //spin button
        {

            // Scales to 1.2 over 0.15 s, and OnFinishClickButton then scales back; clearing first
            // keeps callbacks from piling up on repeated clicks.
            TweenScale ts = TweenScale.Begin(gameObject, 0.15f, new Vector3(1.2f, 1.2f, 1f));
            ts.onFinished.Clear();
            EventDelegate.Add(ts.onFinished, OnFinishClickButton);

            GameObject bg = GameObject.FindGameObjectWithTag("BG");
            LuckySpinController lsc = bg.GetComponent<LuckySpinController>();
            lsc.startSpin();
        }
		else if(gameObject.name=="vongquay"){

            TweenScale ts = TweenScale.Begin(gameObject, 0.15f, new Vector3(1.2f, 1.2f, 1f));
            ts.onFinished.Clear();
            EventDelegate.Add(ts.onFinished, OnFinishClickButton);

            // The scene load is requested in the same click that starts the bounce.
            UnityEngine.SceneManagement.SceneManager.LoadScene("LuckySpinScene");
		}
	}

    /// <summary>
    /// Returns the scale to 1 and clears the finish list, so this tween doesn't call back into
    /// itself.
    /// </summary>
    public void OnFinishClickButton()
    {
        TweenScale ts = TweenScale.Begin(gameObject, 0.15f, new Vector3(1f, 1f, 1f));
        ts.onFinished.Clear();
    }
}
