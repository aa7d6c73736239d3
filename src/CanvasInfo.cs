/*
 * Logs the RectTransform width and height plus the object's world and local scale once at startup,
 * for checking canvas sizing.
 */
using UnityEngine;

public class CanvasInfo : MonoBehaviour {


	// Use this for initialization
	void Start () {
		Debug.Log("width: " + GetComponent<RectTransform>().rect.width);
		Debug.Log("height: " + GetComponent<RectTransform>().rect.height);
		Debug.Log("lossyScale: " + this.transform.lossyScale);
		Debug.Log("localScale: " + this.transform.localScale.x);
	}
	
	// Update is called once per frame
	void Update () {

	}
}
