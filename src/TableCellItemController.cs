/*
 * Fills a room-list cell from a fixed array of dot images rather than new icons. For capacity up
 * to 8 it turns on one dot per player, yellow while playing and green otherwise; larger rooms show
 * a count and a fill slider.
 */
using UnityEngine;
using UnityEngine.UI;

public class TableCellItemController : MonoBehaviour
{
	[SerializeField]
	private Image[] ListImgPlayer;

	[SerializeField]
	private Text MinBet;

	[SerializeField]
	private Text MatchID;

	[SerializeField]
	private Slider sliderPlayer;

	[SerializeField]
	private Text NumbPlayer;

	[SerializeField]
	private Sprite dot_green;

	[SerializeField]
	private Sprite dot_yellow;
		// Use this for initialization
		void Start () {
			
		}
		
		// Update is called once per frame
		void Update () {
			
		}

		public void LoadDataMatch(RoomModel MatchData){
			this.MatchID.text = MatchData.MatchID.ToString ();
			this.MinBet.text =  MPHelper.FormatMoney(MatchData.MinBet);

			if (MatchData.Capacity <= 8) {
				// Dots are turned on only for current players, up to the array length, and never
				// turned off here, so a reused cell keeps dots from earlier data.
				for (int i = 0; i < MatchData.NumberPlayer; i++) {
					if (i < this.ListImgPlayer.Length) {
						Image _temImage = this.ListImgPlayer [i];
						_temImage.gameObject.SetActive (true);
						if (MatchData.IsPlaying) {
							_temImage.sprite = this.dot_yellow;
						} else {
							_temImage.sprite = this.dot_green;
						}
					}
				}
			} else {
				this.NumbPlayer.text = MatchData.NumberPlayer.ToString () + "/" + MatchData.Capacity.ToString ();
				// The float cast prevents integer division of the player count by the capacity.
				this.sliderPlayer.value = (float)MatchData.NumberPlayer / MatchData.Capacity;
			}
		}
}
