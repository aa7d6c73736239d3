/*
 * Adds three Phom card areas to IngamePlayerController and a reset that empties them all.
 * ResetPhomPlayer destroys the children of the on-hand, eaten, laid-down and played card areas. It
 * also clears the matching controllers' card lists, resets the on-hand sort type and eaten list,
 * and destroys the bet-type and end-game images if present. PlayerBocBaiTimer starts the circular
 * progress counter.
 */
using UnityEngine;

public class PhomPlayerController : IngamePlayerController {
	[SerializeField]
	public GameObject PhomPlayCardView;
	[SerializeField]
	public GameObject PhomEatCardView;
	[SerializeField]
	public GameObject PhomHaBaiCardView;
	/// <summary>
	/// Only ResetPhomPlayer takes this lock.
	/// </summary>
	private readonly object _locker = new object();

	public void ResetPhomPlayer()
	{
		lock (_locker)
		{
			if(OnHandCardView!=null)

			{
				foreach (Transform child in OnHandCardView.transform) {
					GameObject.Destroy(child.gameObject);
				}
				OnHandCardView.GetComponent<OnhandCardController>().ListCard.Clear();
				OnHandCardView.GetComponent<OnhandCardController>().SortCardType=0;
				OnHandCardView.GetComponent<OnhandCardController>().listCardEat.Clear();
			}
			if(PhomEatCardView!=null)
			{
				foreach (Transform child in PhomEatCardView.transform) {
					GameObject.Destroy(child.gameObject);
				}
				PhomEatCardView.GetComponent<PhomPlayCardController>().ListCard.Clear();
			}
			if(PhomHaBaiCardView!=null)
			{
				// In the laid-down area, the children of each group in ListPhom are destroyed, but
				// no card list is cleared there.
				EndPhomCardController _end=PhomHaBaiCardView.GetComponent<EndPhomCardController>();
				for(int i=0;i<_end.ListPhom.Count;i++)
				{
					foreach (Transform child in _end.ListPhom[i].transform) {
						GameObject.Destroy(child.gameObject);
					}
				}
			}
			if(PhomPlayCardView!=null)
			{
				foreach (Transform child in PhomPlayCardView.transform) {
					GameObject.Destroy(child.gameObject);
				}
				PhomPlayCardView.GetComponent<PhomPlayCardController>().ListCard.Clear();
			}
			if(ImgBetType!=null)
			{
				GameObject.Destroy(ImgBetType);
			}

			if(ImgEndGame!=null)
			{
				GameObject.Destroy(ImgEndGame);
			}
		}

	}


	public void PlayerBocBaiTimer()
	{
		CycleProress.GetComponent<CircularProgressImage> ().startCounter ();
	}
}
