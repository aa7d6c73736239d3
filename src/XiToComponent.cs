/*
 * Holds the card string read from key "11" of a response dictionary; a missing or null key leaves
 * cards unchanged.
 */
using UnityEngine;
using System.Collections;
using MiniJSON;
using System.Collections.Generic;
using System;

[Serializable]
public class XiToComponent{
	
	[SerializeField]
    public string cards;
	public XiToComponent(){
			
	}


    public void PasterDataMatchJoind(IDictionary respone)
    {
		if( respone["11"]!=null){
			cards = respone["11"].ToString();
		}
	}
}
