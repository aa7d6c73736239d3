/*
 * A poker seat view that extends IngamePlayerController with an end-of-round result badge and a
 * bet-action label. Both are created at the avatar's position, parented to this seat, and kept in
 * the inherited fields ImgEndGame and ImgBetType. A new result badge destroys the one before it,
 * and the bet label is reused until an unknown code removes it.
 */
using UnityEngine;
using UnityEngine.UI;

public class PokerPlayerControler : IngamePlayerController
{
	[SerializeField]
	public GameObject Dealer;

	public override void UpdateData(UserModel userData){
		base.UpdateData (userData);

	}

	public override void ResetUI(){
		base.ResetUI ();
	}

	public void updateMoneyWin(long money){
		ShowMoney (money);
	}

	public void DestroyWInImg(){
		if (ImgEndGame != null) {
			GameObject.Destroy (this.ImgEndGame);
		}
	}
		
	/// <summary>
	/// Picks the badge: positive WinMoney shows the win image, zero without a fold shows the draw
	/// image, and anything else, a negative amount or a folded zero, shows the lose image.
	/// </summary>
	public void EndgamePokerStatus(PokerEndModel _endUserData){
		RemoveBetStatus ();
		if (_endUserData.WinMoney > 0) {
			if (ImgEndGame != null) {
				GameObject.Destroy (this.ImgEndGame);
			}
			this.ImgEndGame = GameObject.Instantiate(GameUIInstance.GetImgEndGameWin(),this.Avatar.gameObject.transform.position, Quaternion.identity);
			this.ImgEndGame.transform.SetParent (this.gameObject.transform);
			this.ImgEndGame.transform.localScale = new Vector3 (1, 1, 1);
		} else if (_endUserData.WinMoney == 0 && !_endUserData.IsFold) {
			if (ImgEndGame != null) {
				GameObject.Destroy (this.ImgEndGame);
			}
			this.ImgEndGame = GameObject.Instantiate(GameUIInstance.GetImgEndGameHoa(),this.Avatar.gameObject.transform.position, Quaternion.identity);
			this.ImgEndGame.transform.SetParent (this.gameObject.transform);
			this.ImgEndGame.transform.localScale = new Vector3 (1, 1, 1);
		} else {
			if (ImgEndGame != null) {
				GameObject.Destroy (this.ImgEndGame);
			}
			this.ImgEndGame = GameObject.Instantiate(GameUIInstance.GetImgEndGameLose(),this.Avatar.gameObject.transform.position, Quaternion.identity);
			this.ImgEndGame.transform.SetParent (this.gameObject.transform);
			this.ImgEndGame.transform.localScale = new Vector3 (1, 1, 1);
		}
		// The amount is shown whether it is positive, zero or negative, and the bet view is hidden
		// afterwards.
		this.updateMoneyWin (_endUserData.WinMoney);
		if (BetView != null) {
			BetView.SetActive (false);
		}
	}

	/// <summary>
	/// Loads the status prefab only while no label exists. mBetType is stored before the code is
	/// checked, so an unknown code is still recorded.
	/// </summary>
	public void UpdateBetStatusText(int betType)
	{
		if (ImgBetType == null) {
			GameObject obj = Resources.Load ("DoThanh/Prefabs/InGameStatus") as GameObject;
			ImgBetType = GameObject.Instantiate (obj,this.Avatar.gameObject.transform.position, Quaternion.identity);
			ImgBetType.transform.SetParent (this.gameObject.transform);
		}
		this.mBetType = betType;
		string strBetType = string.Empty;
		switch (betType) {
		case -1:
			strBetType = "Úp Bỏ";
			break;
		case 1:
			strBetType = "Theo";
			break;
		case 2:
			strBetType = "Tố";
			break;
		case 0:
			strBetType = "Xem Bài";
			break;
		case 3:
			strBetType = "Tất Tay";
			break;
		case 4:
			strBetType = "Báo";
			break;
		case 5:
			strBetType = "Bỏ Lượt";
			break;
		}
		// Codes outside -1 to 5 give no text, so the label object is destroyed rather than left
		// blank.
		if (strBetType.Length <= 0) {
			if(ImgBetType != null)
			{
				GameObject.Destroy (ImgBetType);
			}
			return;
		}

		this.ImgBetType.GetComponentInChildren<Text>().text = strBetType;
		this.ImgBetType.transform.localScale = new Vector3 (1, 1, 1);
	}
}
