/*
 * Shows two card faces from a '#'-separated value string. Only when the split gives exactly two
 * values does each card load the sprite "Card/c" plus its value and take the value as its object
 * name; any other count leaves both cards unchanged.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class XitoSelectCardController : MonoBehaviour
{
	[SerializeField]
	private GameObject Card1;

	[SerializeField]
	private GameObject Card2;
		public void SetSelectCard (string cardsValue)
		{
			string[] separators = {
				"#"
			};
			var _sprCards = cardsValue.Split (separators, StringSplitOptions.RemoveEmptyEntries);
			if (_sprCards.Length == 2) {
				Sprite spr = Resources.Load ("Card/c" + _sprCards [0], typeof(Sprite)) as Sprite;
				var _img1 = this.Card1.GetComponent<Image> ();
				_img1.sprite = spr;
				this.Card1.name = _sprCards [0];

                Sprite spr1 = Resources.Load("Card/c" + _sprCards[1], typeof(Sprite)) as Sprite;
				var _img2 = this.Card2.GetComponent<Image> ();
				_img2.sprite = spr1;
				this.Card2.name = _sprCards[1];
			}
		}

}
