/*
 * Drives one seat at the table: name, balance, avatar, chat bubble and end-of-round winnings,
 * built on the shared IngamePlayerController behaviour. UpdateData stores the user so that
 * SelectPlayer2 can later request that player's profile. Until UpdateData has run, selecting the
 * seat sends nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerController : IngamePlayerController
{
	/// <summary>
	/// Seat ids 1 to 8 around the table; POSITION_MY_PLAYER keeps the default value 0.
	/// </summary>
	public static int POSITION_LEFT_BOT = 1;

	public static int POSITION_LEFT_MID = 2;

	public static int POSITION_LEFT_TOP = 3;

	public static int POSITION_LEFT_TOP_2 = 4;

	public static int POSITION_RIGHT_BOT = 5;

	public static int POSITION_RIGHT_MID = 6;

	public static int POSITION_RIGHT_TOP = 7;

	public static int POSITION_RIGHT_TOP_2 = 8;

	public static int POSITION_MY_PLAYER;

	private int position;

	public GameObject hu;

	public GameObject boxChat;

	public GameObject textChat;

	/// <summary>
	/// Message that showChat puts into the chat bubble, so it must be set before that call.
	/// </summary>
	public string text;

	private void Start()
	{
	}

	private void Update()
	{
	}

	[ContextMenu("showUser")]
	public void showUser()
	{
	}

	[ContextMenu("hideUser")]
	public void hideUser()
	{
	}

	[ContextMenu("showHU")]
	public void showHU()
	{
		hu.SetActive(true);
	}

	[ContextMenu("showChat")]
	public void showChat()
	{
		boxChat.SetActive(true);
		textChat.GetComponent<Text>().text = text;
	}

	public void UpdateMoneyPlayer(UserModel userData)
	{
		Money.text = MPHelper.FormatMoney(userData.Money);
	}

	/// <summary>
	/// The avatar loads only when an Avatar reference exists, and the base update runs only when
	/// ImgCrown is assigned.
	/// </summary>
	public override void UpdateData(UserModel userData)
	{
		UserName.text = userData.UserName;
		_userData = userData;
		Money.text = MPHelper.FormatMoney(userData.Money);
		if (Avatar != null)
		{
			LoadAvatarUser(userData);
		}
		if (ImgCrown != null)
		{
			base.UpdateData(userData);
		}
	}

	public override void ResetUI()
	{
		if (ImgEndGame != null)
		{
			UnityEngine.Object.Destroy(ImgEndGame);
		}
	}

	public void showEndMoneyAnitmtion(XocDiaEndModel _endGamedata)
	{
		StartCoroutine(showEndMoneyAnitmtion2(_endGamedata));
	}

	/// <summary>
	/// Shows each WinMoney amount in turn, two seconds apart, so with three entries the last
	/// appears four seconds after the first. An empty list shows nothing.
	/// </summary>
	private IEnumerator showEndMoneyAnitmtion2(XocDiaEndModel _endGamedata)
	{
		for (int i = 0; i < _endGamedata.WinMoney.Count; i++)
		{
			ShowMoney(_endGamedata.WinMoney[i]);
			yield return new WaitForSeconds(2f);
		}
	}

	public void SelectPlayer2()
	{
		Debug.Log("SelectPlayer");
		if (_userData != null)
		{
			// Sends the profile request over the shared UDP connection; this class does not handle
			// the reply.
			UDPConnection.getInstance().sendRequest(RequestDataModel.GetProfile(_userData.Uid));
		}
	}
}
