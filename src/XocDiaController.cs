/*
 * Animates the bowl over the dice: shaking it, lifting it to reveal the result, and scaling the
 * whole piece up and back. startAnimation sets the Animator's XocDia flag and starts the shake
 * sound, and checkAnimation counts its own calls and ends the shake after 20. ShowResultMatch
 * paints the four dice and slides the bowl aside. ShowResultTaiXiu chains NGUI tweens through
 * their onFinished callbacks: scale up, slide the bowl, wait, scale back, then re-enable the
 * Animator.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class XocDiaController : MonoBehaviour
{
	[SerializeField]
	public GameObject panel;

	[SerializeField]
	private GameObject Bat;

	[SerializeField]
	private GameObject Dice1;

	[SerializeField]
	private GameObject Dice2;

	[SerializeField]
	private GameObject Dice3;

	[SerializeField]
	private GameObject Dice4;

	[SerializeField]
	private Sprite redDice;

	[SerializeField]
	private Sprite BlackDice;

	/// <summary>
	/// Number of checkAnimation calls since the last startAnimation; reaching 20 ends the shake.
	/// </summary>
	private int countAnim;

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void resetBatPos()
	{
		// Tweens the bowl back to its local origin over 0.4 s. Clearing onFinished drops any
		// callback a previous tween on the same component left behind.
		TweenPosition tweenPosition = TweenPosition.Begin(Bat, 0.4f, new Vector3(0f, 0f, 0f));
		tweenPosition.onFinished.Clear();
	}

	[ContextMenu("Xoc Dia")]
	public void startAnimation()
	{
		TweenPosition tweenPosition = TweenPosition.Begin(Bat, 0.4f, new Vector3(0f, 0f, 0f));
		tweenPosition.onFinished.Clear();
		countAnim = 0;
		GetComponent<Animator>().SetBool("XocDia", true);
		// The sound starts half a second into the shake, when the coroutine enables the
		// AudioSource.
		StartCoroutine(PlaySoundLacDia(0.5f));
	}

	private IEnumerator PlaySoundLacDia(float delay)
	{
		yield return new WaitForSeconds(delay);
		GetComponent<AudioSource>().enabled = true;
	}

	public void Attack()
	{
		GetComponent<Animator>().SetTrigger("Attack");
		GetComponent<Animator>().SetInteger("Status", 1);
	}

	/// <summary>
	/// Only startAnimation resets the count, so once it passes 20, every further call repeats the
	/// stop.
	/// </summary>
	public void checkAnimation()
	{
		countAnim++;
		if (countAnim >= 20)
		{
			GetComponent<AudioSource>().enabled = false;
			GetComponent<Animator>().SetBool("XocDia", false);
		}
	}

	public void scale(float x, float y, float z)
	{
		Vector3 localScale = transform.localScale;
		localScale.x = x;
		localScale.y = y;
		localScale.z = z;
		transform.localScale = localScale;
	}

	/// <summary>
	/// Expects four numbers separated by '#', one per die; a positive value shows BlackDice, and
	/// zero or less shows redDice. For example, "1#0#0#1" gives black, red, red, black. Any other
	/// count leaves the dice unchanged, but the bowl still slides 70 units left. short.Parse throws
	/// on a part that is not a number.
	/// </summary>
	public void ShowResultMatch(string result)
	{
		string[] separator = new string[1] { "#" };
		string[] dice = result.Split(separator, System.StringSplitOptions.RemoveEmptyEntries);
		if (dice.Length == 4)
		{
			for (int i = 0; i < dice.Length; i++)
			{
				int die = short.Parse(dice[i]);
				switch (i)
				{
				case 0:
					Dice1.GetComponent<Image>().sprite = ((die > 0) ? BlackDice : redDice);
					break;
				case 1:
					Dice2.GetComponent<Image>().sprite = ((die > 0) ? BlackDice : redDice);
					break;
				case 2:
					Dice3.GetComponent<Image>().sprite = ((die > 0) ? BlackDice : redDice);
					break;
				case 3:
					Dice4.GetComponent<Image>().sprite = ((die > 0) ? BlackDice : redDice);
					break;
				}
			}
		}
		TweenPosition tweenPosition = TweenPosition.Begin(Bat, 0.5f, new Vector3(-70f, 0f, 0f));
		tweenPosition.onFinished.Clear();
	}

	private void FinishOpenDia2()
	{
		GetComponent<Animator>().enabled = true;
	}

	/// <summary>
	/// Keeps the bowl open for four seconds, then shrinks the piece back to normal scale over one
	/// second and re-enables the Animator when that finishes.
	/// </summary>
	private IEnumerator SmallDiaAnimation()
	{
		yield return new WaitForSeconds(4f);
		TweenScale _twScale = TweenScale.Begin(gameObject, 1f, new Vector3(1f, 1f, 1f));
		_twScale.onFinished.Clear();
		EventDelegate.Add(_twScale.onFinished, FinishOpenDia2);
	}

	private void FinishOpenDia()
	{
		TweenPosition tweenPosition = TweenPosition.Begin(Bat, 0.5f, new Vector3(-70f, 0f, 0f));
		tweenPosition.onFinished.Clear();
		StartCoroutine(SmallDiaAnimation());
	}

	[ContextMenu("Xoc Dia2")]
	public void ShowResultTaiXiu()
	{
		// The Animator stays disabled for the whole reveal: 0.5 s scale to 2x, 0.5 s bowl slide, 4
		// s wait, then 1 s back to 1x, after which FinishOpenDia2 turns it back on.
		GetComponent<Animator>().enabled = false;
		TweenScale tweenScale = TweenScale.Begin(gameObject, 0.5f, new Vector3(2f, 2f, 2f));
		tweenScale.onFinished.Clear();
		EventDelegate.Add(tweenScale.onFinished, FinishOpenDia);
	}
}
