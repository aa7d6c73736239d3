/*
 * Builds a row of sprite images under this object to show a number, cloning a template prefab once
 * for the sign and once per digit. Init picks win or lose digit sprites by the value's sign and
 * removes the whole display after two seconds, while setMoney draws only digits from a given
 * string.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NumberController : MonoBehaviour {
    [SerializeField] private GameObject numberInstance;
    [SerializeField] public Sprite[] numberSprite;
    [SerializeField] public Sprite[] numberLoseSprite;

    // Use this for initialization
    void Start() {

    }

	// Update is called once per frame
	void Update () {
		
	}

    public void Init(float value)
    {
        GetComponent<MeshRenderer>().sortingLayerName = "ParticleUp";
        GameObject signNumber = Instantiate(numberInstance);
        Sprite signSprite;
        if (value >= 0){
            signSprite = Resources.Load("Image/gold_number_win", typeof(Sprite)) as Sprite;
        }else{
            signSprite = Resources.Load("Image/icon_minus", typeof(Sprite)) as Sprite;
        }
        var additiveValue = Mathf.Abs(value);
        signNumber.GetComponent<Image>().sprite = signSprite;
        // Children keep creation order, so the sign is the first child and the digits follow in
        // string order.
        signNumber.transform.SetParent(gameObject.transform);
        char number;
        // The absolute value is rounded to a whole number, for example 12.6 becomes "13", so each
        // char is a digit 0 to 9 that indexes the sprite arrays.
        string chars = additiveValue.ToString("0");
        for (int i = 0; i < chars.Length; ++i)
        {
            number = chars[i];
            GameObject numBall = Instantiate(numberInstance);
            // A value of 0 gets the win sign above but the lose digits here, because this test is
            // strict.
            if (value > 0){
                numBall.GetComponent<Image>().sprite = numberSprite[int.Parse(number.ToString())];
            }else{
                numBall.GetComponent<Image>().sprite = numberLoseSprite[int.Parse(number.ToString())];
            }

            numBall.transform.SetParent(gameObject.transform);
        }
        // Destroying this object also removes the sign and digit children parented to it.
        Destroy(gameObject, 2f);
    }

    private IEnumerator animationStep2(){
        yield return new WaitForSeconds(1.5f);

       TweenScale tScale = TweenScale.Begin(gameObject, 0.25f, new Vector3(0, 0, 0));
       tScale.onFinished.Clear();
    }

    public IEnumerator DestroyMoney(float lifeTime){
        yield return new WaitForSeconds(lifeTime);
        Destroy(gameObject);
    }

    public void setMoney(string money)
    {
        char number;
        string chars = money;
        for (int i = 0; i < chars.Length; ++i)
        {
            number = chars[i];
            GameObject numBall = Instantiate(numberInstance);
            // Every char must be a digit, because int.Parse throws on a character such as ',' or
            // '.'.
            numBall.GetComponent<Image>().sprite = numberSprite[int.Parse(number.ToString())];
            numBall.transform.SetParent(gameObject.transform);
        }
    }
}
