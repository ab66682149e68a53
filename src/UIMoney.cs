/*
 * Copies PlayerInfo's gold and dake totals into text labels, once at Start and again whenever
 * UpdateCurrency is called through the static instance. The otherGold labels are only updated when
 * the main gold label is assigned.
 */
using System.Collections.Generic; 
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine;

public class UIMoney : MonoBehaviour {

	public static UIMoney instance;
	public Text gold;
	public Text dake;
	public List<Text> otherGold = new List<Text>();

	public void Awake(){
		instance = this;
	}
	// Use this for initialization
	void Start () {

		UpdateCurrency();
	}

	public void UpdateCurrency(){

		if( gold )
		{
			gold.text = PlayerInfo.instance.gold.ToString ();
			foreach( Text t in otherGold )
			{
				t.text = PlayerInfo.instance.gold.ToString ();
			}
		}

		if( dake )
		{		
			dake.text = PlayerInfo.instance.dake.ToString ();
		}
			
	}
}
