/*
 * Holds xoc dia match state: dealer, match status and pots keyed by PotID. pasterDataMatch reads
 * the dealer, the status and the pot list under "10". pasterDataSyncBetMoney rebuilds only the
 * pots. Initcommon sets defaults with six empty pots.
 */
using UnityEngine;
using System.Collections;
using MiniJSON;
using System.Collections.Generic;

public class XocDiaComponent{
	
	[SerializeField]
	public Dictionary<int, PotModel>  ListPot = new Dictionary<int, PotModel>();

	[SerializeField]
	public int DealerId;
	
	[SerializeField]
	public int LastdealerID;
	
	[SerializeField]
	public int MatchStatus;

    [SerializeField]
    public int PotBuy;

	public XocDiaComponent(){
			
	}

	public void pasterDataMatch(IDictionary respone){
		DealerId = int.Parse(respone["dealerId"].ToString());
		MatchStatus=int.Parse(respone["matchStatus"].ToString());
		IList Pots=(IList)respone["10"];
		ListPot.Clear();
		// Each pot entry carries "7" as id, "6" as total bet and "5" as player bet; a repeated id
		// overwrites the earlier entry.
		for(int i = 0; i < Pots.Count; ++i)
		{
			IDictionary item=(IDictionary)Pots[i];
			PotModel pot=new PotModel();
			pot.PotID= int.Parse(item["7"].ToString());
			pot.PotTotalBet= long.Parse(item["6"].ToString());
			pot.PotPlayerBet=long.Parse(item["5"].ToString());
			ListPot[pot.PotID]=pot;
		}
	}
	
	public void pasterDataSyncBetMoney(IDictionary respone){
		IList Pots=(IList)respone["10"];
		ListPot.Clear();
		for(int i = 0; i < Pots.Count; ++i)
		{
			IDictionary item=(IDictionary)Pots[i];
			PotModel pot=new PotModel();
			pot.PotID= int.Parse(item["7"].ToString());
			pot.PotTotalBet= long.Parse(item["6"].ToString());
			pot.PotPlayerBet=long.Parse(item["5"].ToString());
			ListPot[pot.PotID]=pot;
		}
	}

	/// <summary>
	/// The pot map is not cleared, so ids 1..6 are replaced with zero bets and any other ids stay.
	/// </summary>
	public void Initcommon(){
		DealerId=0;
		MatchStatus =1;
		for(int i=1;i<=6;i++){
			PotModel pot=new PotModel();
			pot.PotID=i;
			pot.PotTotalBet=0;
			pot.PotPlayerBet=0;
			ListPot[pot.PotID]=pot;
		}
	}
    
}
