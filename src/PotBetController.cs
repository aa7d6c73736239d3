/*
 * Runs one betting pot: keeps the running totals of all bets and of the local player's bets, shows
 * them as formatted money, and tracks the chip objects placed in it. Each chip has a
 * ChipMoveController holding an owner uid and an amount. The cancel, double and end-of-round
 * methods walk ListChips, move or destroy chips, then update player money and the totals.
 * UpdateBetMoney adds to the totals while SyncMoney overwrites them, so the order of calls decides
 * what is shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PotBetController : MonoBehaviour
{
	[SerializeField]
	private Text Playermoney;

	[SerializeField]
	private Text TotalMoney;

	[SerializeField]
	public int PotId;

	[SerializeField]
	public GameObject BetArea;

	[SerializeField]
	public GameObject ImageResult;

	/// <summary>
	/// Running sums shown in TotalMoney and Playermoney; only SyncMoney sets them outright.
	/// </summary>
	private long TotalBet;
	private long PlayerBet;

	[SerializeField]
	public List<GameObject> ListChips = new List<GameObject>();

	/// <summary>
	/// Adds signed deltas, so cancelled bets pass negative values. Unlike SyncMoney, it does not
	/// check the text fields for null.
	/// </summary>
	public void UpdateBetMoney(long _totalMoney, long _playerMoney){
		this.TotalBet += _totalMoney;
		this.PlayerBet += _playerMoney;
		this.Playermoney.text = MPHelper.FormatMoney(this.PlayerBet);
		this.TotalMoney.text = MPHelper.FormatMoney(this.TotalBet);
	}

	/// <summary>
	/// Picks a random point inside BetArea, with the half-width and half-height each cut by 14. The
	/// int casts select the integer Random.Range, whose upper bound is excluded, so a width of 128
	/// gives x offsets from -50 to 49.
	/// </summary>
	public Vector3 GetRandomChipPos(){
		float _witdh = this.BetArea.GetComponent<RectTransform> ().rect.width;
		float _height = this.BetArea.GetComponent<RectTransform> ().rect.height;
		float _x = (_witdh - 28) / 2;
		float _y = (_height - 28) / 2;
		Vector3 _newPos = this.BetArea.transform.localPosition;
        _newPos.x += UnityEngine.Random.Range(-(int)_x, (int)_x);
        _newPos.y += UnityEngine.Random.Range(-(int)_y, (int)_y);
		return _newPos;
	}

	public void SyncMoney(long _totalMoney, long _playerMoney){
		this.TotalBet = _totalMoney;
		this.PlayerBet = _playerMoney;
		if (this.Playermoney != null) {
			this.Playermoney.text = MPHelper.FormatMoney (this.PlayerBet);
		}
		if (this.TotalMoney != null) {
			this.TotalMoney.text = MPHelper.FormatMoney (this.TotalBet);
		}

		// With no local bet in this pot, the player label shows a fixed ratio in place of zero:
		// pots 1–2 show "1:1", 3–4 show "1:10" and 5–6 show "1:3"; other ids keep the zero.
		if (PlayerBet == 0 && this.Playermoney != null) {
            switch (PotId)
            {
                case 1:
                case 2:
                    this.Playermoney.text = "1:1";
                    break;
                case 3:
                case 4:
                    this.Playermoney.text = "1:10";
                    break;
                case 5:
                case 6:
                    this.Playermoney.text = "1:3";
                    break;
            }
            
        }
	}



	/// <summary>
	/// Walks a copy because ListChips shrinks inside the loop. Each of the player's chips is
	/// cancelled and its amount added up, the sum goes back to the player, and it comes off the
	/// total, and off the player total only for the local player.
	/// </summary>
	public void userCancelBet(UserModel cancelPlayer){
		long _moneyCancel = 0;
		List<GameObject> _chips = new List<GameObject> (this.ListChips);
		for (int i = 0; i < _chips.Count; i++) {
			GameObject _chipMove = _chips [i];
			if (_chipMove.GetComponent<ChipMoveController>().uid == cancelPlayer.Uid) {
				_chipMove.GetComponent<ChipMoveController> ().CancelBet (cancelPlayer);
				_moneyCancel += _chipMove.GetComponent<ChipMoveController> ().Money;
				this.ListChips.Remove (_chipMove);
				
			}
		}
		cancelPlayer.Money += _moneyCancel;
		cancelPlayer.PlayerUI.GetComponent<PlayerController> ().UpdateMoneyPlayer (cancelPlayer);
		if (cancelPlayer.Uid == BaseGameController.myPlayer.Uid) {
			this.UpdateBetMoney (-_moneyCancel, -_moneyCancel);
		} else {
			this.UpdateBetMoney (-_moneyCancel, 0);
		}
	}


	/// <summary>
	/// Cancels chips in list order with no owner check and no money update: all of them, or half
	/// rounded down, so five chips cancel two.
	/// </summary>
	public void TaiXiuCancelBet(bool RemoveAll){
		int _cancelCount = 0;
		if (RemoveAll) {
			_cancelCount = this.ListChips.Count;
		} else {
			_cancelCount = this.ListChips.Count / 2;
		}
		List<GameObject> _chips = new List<GameObject> (this.ListChips);
		for (int i = 0; i < _cancelCount; i++) {
			GameObject _chipMove = _chips [i];
			_chipMove.GetComponent<ChipMoveController> ().CancelBet (null);
			this.ListChips.Remove (_chipMove);
		}
	}



	/// <summary>
	/// To double, the player's first chip is cloned and animated from its start point to a random
	/// spot with the same amount, while every other chip of theirs is doubled in place. Chips of
	/// 100 and 50 become a new 100 and a 50 grown to 100, and the player pays 150. A player with no
	/// chips pays 0.
	/// </summary>
	public void userDoubleBet(UserModel playerDoubleBet){
		List<GameObject> _chipsPlayerBet = new List<GameObject> ();
		for (int i = 0; i < this.ListChips.Count; i++) {
			GameObject _chipMove = this.ListChips [i];
			if (_chipMove.GetComponent<ChipMoveController>().uid == playerDoubleBet.Uid) {
				_chipsPlayerBet.Add (_chipMove);
			}
		}
		long _TienDanhThem = 0;
		for (int i = 0; i < _chipsPlayerBet.Count; i++) {
			if (i == 0) {
				GameObject _chipMove = GameObject.Instantiate (_chipsPlayerBet [i], _chipsPlayerBet[i].transform.position, Quaternion.identity);
				this.ListChips.Add (_chipMove);
				_chipMove.transform.SetParent (_chipsPlayerBet [i].transform.parent);
				ChipMoveController _betChip = _chipsPlayerBet [i].GetComponent<ChipMoveController> ();
				_TienDanhThem += _betChip.Money;
				_chipMove.GetComponent<ChipMoveController> ().moveChipFromPointToPoint (_betChip.startPos, this.GetRandomChipPos (), _betChip.uid);
				_chipMove.GetComponent<ChipMoveController> ().Money = _betChip.Money;
				_chipMove.transform.localScale = _chipsPlayerBet [i].transform.localScale;
			} else {
				ChipMoveController _chipMove = _chipsPlayerBet [i].GetComponent<ChipMoveController> ();
				_TienDanhThem += _chipMove.Money;
				_chipMove.Money *= 2;
			}
		}
		playerDoubleBet.Money -= _TienDanhThem;
		playerDoubleBet.PlayerUI.GetComponent<PlayerController> ().UpdateMoneyPlayer(playerDoubleBet);
		if (playerDoubleBet.Uid == BaseGameController.myPlayer.Uid) {
			this.UpdateBetMoney(_TienDanhThem, _TienDanhThem);
		}else{
			this.UpdateBetMoney(_TienDanhThem, 0);
		}
	}

	/// <summary>
	/// Hiding zeroes the totals, tweens every chip toward the dealer for 1 s, destroys each after 1
	/// s, and clears the list at once. Showing leaves chips in place for the delayed refund
	/// coroutine.
	/// </summary>
	public void showResultMatch(bool show, GameObject Dealder){
		if (this.ImageResult != null) {
			this.ImageResult.SetActive (show);
		}
		if (!show) {
			this.SyncMoney (0, 0);
			for (int i = 0; i < this.ListChips.Count; i++) {
				GameObject _chipMove = this.ListChips [i];
				// The tween target is the difference between the dealer's and the chip's world
				// positions.
				TweenPosition _winMove = TweenPosition.Begin (_chipMove, 1f, Dealder.GetComponent<RectTransform> ().position - _chipMove.transform.position);
				_winMove.onFinished.Clear ();
				GameObject.Destroy (_chipMove, 1);
			}
			this.ListChips.Clear ();
		} else {
			StartCoroutine(DealerLoseChipAnimation(Dealder));
		}

	}

	/// <summary>
	/// After 1.5 s, returns every chip with CancelBet(null), then empties the list and zeroes the
	/// totals.
	/// </summary>
	public IEnumerator DealerLoseChipAnimation(GameObject Dealder){
		yield return new WaitForSeconds (1.5f);
		for (int i = 0; i < this.ListChips.Count; i++) {
			GameObject _chipMove = this.ListChips [i];
			_chipMove.GetComponent<ChipMoveController> ().CancelBet (null);
		}
		this.ListChips.Clear ();
		this.SyncMoney (0, 0);
	}

	/// <summary>
	/// Destroys chips at once, with no animation, after zeroing the totals and hiding the result
	/// image.
	/// </summary>
	public void resetUI(){
		this.SyncMoney (0, 0);
		this.ImageResult.SetActive (false);
		for (int i = 0; i < this.ListChips.Count; i++) {
			GameObject _chipMove = this.ListChips [i];
			GameObject.Destroy (_chipMove);
		}
		this.ListChips.Clear ();
	}

}
