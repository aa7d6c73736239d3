/*
 * Animates a betting chip: it tweens from a start point to a destination, shows one of six sprites
 * chosen by chip id, and can slide back to its start and then destroy itself.
 * moveChipFromPointToPoint has to run before CancelBet, because the return trip targets the
 * startPos it stores.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChipMoveController : MonoBehaviour
{
	[SerializeField] public Vector3 startPos;
	[SerializeField] public Vector3 desPos;
	[SerializeField] public int uid;
	[SerializeField] public int chipId;
	[SerializeField] public long Money;
	[SerializeField] private Sprite chip1;
	[SerializeField] private Sprite chip2;
	[SerializeField] private Sprite chip3;
	[SerializeField] private Sprite chip4;
	[SerializeField] private Sprite chip5;
	[SerializeField] private Sprite chip6;

	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}

	public void moveChipFromPointToPoint(Vector3 _startPos, Vector3 _desPos, int _uid)
	{
		startPos = _startPos;
		desPos = _desPos;
		uid = _uid;
		this.gameObject.transform.position = _startPos;
		TweenPosition twp = TweenPosition.Begin(this.gameObject, 0.25f, _desPos);
		twp.onFinished.Clear();
	}

	public void setChipImage(int chipID, long money)
	{
		chipId = chipID;
		Money = money;

		// Ids outside 1 to 6 keep the current sprite, but chipId and Money are still stored.
		switch (chipID)
		{
			case 1:
				this.gameObject.GetComponent<UnityEngine.UI.Image>().sprite = chip1;
				break;
			case 2:
				this.gameObject.GetComponent<UnityEngine.UI.Image>().sprite = chip2;
				break;
			case 3:
				this.gameObject.GetComponent<UnityEngine.UI.Image>().sprite = chip3;
				break;
			case 4:
				this.gameObject.GetComponent<UnityEngine.UI.Image>().sprite = chip4;
				break;
			case 5:
				this.gameObject.GetComponent<UnityEngine.UI.Image>().sprite = chip5;
				break;
			case 6:
				this.gameObject.GetComponent<UnityEngine.UI.Image>().sprite = chip6;
				break;
		}
	}

	public void CancelBet(UserModel Player)
	{
		StartCoroutine(CancelBetMove());
	}

	IEnumerator CancelBetMove()
	{
		while (this.gameObject.transform.position != startPos)
		{
			// Each step moves at most 50 units every 0.05 s, which is up to 1000 units per second.
			// MoveTowards lands exactly on startPos once it is within 50, and that ends the loop.
			this.gameObject.transform.position = Vector3.MoveTowards(this.gameObject.transform.position, startPos, 50f);
			yield return new WaitForSeconds(0.05f);
		}
		Destroy(this.gameObject, 0.1f);
	}
}
