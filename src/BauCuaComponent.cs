/*
 * Drives the bowl-and-three-dice view. startAnimation slides Bat to the origin, sets the
 * animator's "XocDia" bool and enables the AudioSource after a delay. Each later call to
 * checkAnimation counts once, and the 30th call turns both off. ShowResultMatchBauCua then puts
 * result sprites on the three dice and slides Bat aside to x = -70. countAnim is the state that
 * startAnimation and checkAnimation share.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class BauCuaComponent : MonoBehaviour {

	[SerializeField] public GameObject panel;
    [SerializeField] private GameObject Bat;
    [SerializeField] private GameObject Dice1;
    [SerializeField] private GameObject Dice2;
    [SerializeField] private GameObject Dice3;
    /// <summary>
    /// Indexed by the result value minus one, so "1" selects element 0.
    /// </summary>
    [SerializeField] private Sprite[] ListImgBC;

    /// <summary>
    /// Counts checkAnimation calls since the last startAnimation, which resets it so every shake
    /// lasts 30 calls.
    /// </summary>
    private int countAnim = 0;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {



    }

    [ContextMenu("Xoc Dia")]
    public void startAnimation()
    {  
        TweenPosition tp = TweenPosition.Begin(Bat, 0.4f, new Vector3(0,0,0));
        // Clears finish callbacks left on the tween by an earlier move, so none of them fires when
        // this move ends.
        tp.onFinished.Clear();
        countAnim = 0;
        GetComponent<Animator>().SetBool("XocDia", true);
        // The sound starts one second after the animation rather than with it.
        StartCoroutine(PlaySoundLacDia(1));
    } 

    IEnumerator PlaySoundLacDia(float delay)
    {
        yield return new WaitForSeconds(delay);
        GetComponent<AudioSource>().enabled = true;
    }

	public void Attack(){
        GetComponent<Animator> ().SetTrigger ("Attack");
		GetComponent<Animator>().SetInteger("Status",1);
	}

    public void checkAnimation()
    {
        countAnim++;
        // The test is >= rather than ==, so calls after the 30th keep the shake and sound off.
        if (countAnim >= 30)
        {
            GetComponent<Animator>().SetBool("XocDia", false);
            GetComponent<AudioSource>().enabled = false;
        }
    }

    public void scale(float x, float y, float z)
    {
        Vector3 p = transform.localScale;
        p.x = x;
        p.y = y;
        p.z = z;
        transform.localScale = p;
    }

    public void ShowResultMatchBauCua(string[] _Data)
    {
        if (ListImgBC == null) return;
        if(_Data.Length == 3)
        {
            for (int i = 0; i < _Data.Length; i++)
            {
                // Each entry is a 1-based face number, so "3" yields index 2. Non-numeric text
                // throws, and a value outside 1..ListImgBC.Length indexes out of range.
                int imgbc = short.Parse(_Data[i]) - 1;
                switch (i)
                {
                    case 0:
                        Dice1.GetComponent<Image>().sprite = ListImgBC[imgbc];
                        break;
                    case 1:
                        Dice2.GetComponent<Image>().sprite = ListImgBC[imgbc];
                        break;
                    case 2:
                        Dice3.GetComponent<Image>().sprite = ListImgBC[imgbc];
                        break;
                }
                
            }
        }
        
        // This runs even when _Data does not hold three entries, so the bowl still moves aside and
        // the dice keep their previous sprites.
        TweenPosition tp = TweenPosition.Begin(Bat, 0.5f, new Vector3(-70,0,0));
        tp.onFinished.Clear();
    }
}
