/*
 * Toggles the Win and Lose icons, either from the sign of a money amount or by loading a sprite
 * path into the Win icon's image.
 */
using UnityEngine;
using UnityEngine.UI;

public class EndMatchImageComponent : MonoBehaviour {

	[SerializeField] public GameObject Win;
	[SerializeField] public GameObject Lose;

	/// <summary>
	/// Zero shows neither icon, a positive amount shows Win and a negative amount shows Lose.
	/// </summary>
	public void updateIcon(long money) {
			Win.SetActive(money > 0);
			Lose.SetActive(money < 0);
	}

	public void updateIcon(string sprite) {
		if (sprite.Length <= 0) {
			Win.SetActive(false);
			Lose.SetActive(false);
		} else {
			Lose.SetActive(false);
			Win.SetActive(true);
			Sprite s = Resources.Load(sprite, typeof(Sprite)) as Sprite;
			Win.GetComponentInChildren<Image>().enabled = true;
			Win.GetComponentInChildren<Image>().sprite = s;
		}
	}
}
