/*
 * Holds a pot's id with its total and player bet amounts, as filled from match data.
 */
using UnityEngine;
using System;

[Serializable]
public class PotModel{

	[SerializeField]
	public int PotID;

	[SerializeField]
	public long PotTotalBet;

	[SerializeField]
	public long PotPlayerBet;

	public PotModel(){

	}
}
