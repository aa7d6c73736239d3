/*
 * Fills one room-list cell from a RoomModel: table label, minimum bet and seat use. Rooms of up to
 * six seats get one icon per seat, built from the UI/PlayerImage prefab; larger rooms show a count
 * and a fill slider instead.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class RoomCellController : MonoBehaviour {
	[SerializeField]
	public Text LblMatchID;
	[SerializeField]
	public Text LblMinBet;
	[SerializeField]
	public Text NumbPlayer;
	[SerializeField]
	public GameObject PlayerImage;
	[SerializeField]
	public GameObject PlayerText;
	[SerializeField]
	public Slider SliderPlayer;

	[SerializeField]
	private Sprite ImgPlayerPlaying;

	[SerializeField]
	private Sprite ImgPlayerNormal;
	[SerializeField]
	private Sprite ImgPlayerEmty;

	public void LoadDataMatch(RoomModel MatchData){
		this.LblMatchID.text = "Bàn " + MatchData.MatchID.ToString ();
		this.LblMinBet.text = MPHelper.FormatMoney (MatchData.MinBet);
		if (MatchData.Capacity <= 6) {
			this.PlayerImage.SetActive (true);
			this.PlayerText.SetActive (false);
			// Unity's Destroy takes effect at the end of the frame, so old icons stay alongside
			// the new ones until then.
			foreach (Transform child in PlayerImage.transform) {
				GameObject.Destroy(child.gameObject);
			}
			GameObject _playerImage = (GameObject)Resources.Load ("UI/PlayerImage");
			for (int i = 0; i < MatchData.Capacity; i++) {
				GameObject _temObj = GameObject.Instantiate<GameObject> (_playerImage);
				// Seats below NumberPlayer are shown as filled, with the playing or normal sprite,
				// and the rest as empty; capacity 4 with 3 players gives three filled and one
				// empty.
				if (i < MatchData.NumberPlayer) {
					if (MatchData.IsPlaying) {
						_temObj.GetComponent<Image> ().sprite = ImgPlayerPlaying;
					} else {
						_temObj.GetComponent<Image> ().sprite = ImgPlayerNormal;
					}

				} else {
					_temObj.GetComponent<Image> ().sprite = ImgPlayerEmty;
				}
				_temObj.transform.SetParent (this.PlayerImage.transform);
			}
		} else {
			this.PlayerImage.SetActive (false);
			this.PlayerText.SetActive (true);
			this.NumbPlayer.text = MatchData.NumberPlayer.ToString () + "/" + MatchData.Capacity.ToString ();
			// The float cast prevents integer division: 3 of 9 gives 0.333, not 0.
			this.SliderPlayer.value = (float)MatchData.NumberPlayer / MatchData.Capacity;
		}
	}

}
