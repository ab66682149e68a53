/*
 * Counts the coins and tokens collected and makes their labels tick up one at a time toward the
 * running totals. Each label's text must hold an integer, because the spin coroutines parse it on
 * every step.
 */
using System.Collections;
using System.Collections.Generic; 
using UnityEngine.UI;
using UnityEngine;

public class UISalvage : MonoBehaviour {
	
	public static UISalvage instance; // singleton pattern

	public int coinsCollected;
	public int tokensColleted;

	public Text coinText;
	public Text tokenText;
	public bool coinsSpinning;
	public bool tokensSpinning;

	public void Awake()
	{
		// this sets the singleton

		instance = this;
	}

	public void AddCoins( int amt )
	{

		coinsCollected += amt;
		// The flag keeps one coroutine per counter. Amounts added mid-spin only raise the total,
		// and the running loop picks that up because it rereads the total on each step.
		if( !coinsSpinning )
			StartCoroutine( SpinUpCoins());


	}

	public void AddTokens( int amt )
	{
		
		tokensColleted += amt;
		if( !tokensSpinning)
			StartCoroutine( SpinUpTokens());
	}

	IEnumerator SpinUpCoins(){

		coinsSpinning =true;
	
		while( int.Parse(coinText.text) < coinsCollected )
		{

			coinText.text = (int.Parse(coinText.text)  +1).ToString();
			// Each step adds one unit and waits 0.05 s, so 40 coins take about 2 s to count up.
			yield return new WaitForSeconds( 0.05f);
		}

		coinsSpinning = false;
		
	}
	
	IEnumerator SpinUpTokens(){
		
		tokensSpinning =true;
		
		while( int.Parse(tokenText.text) < tokensColleted )
		{
			
			tokenText.text = (int.Parse(tokenText.text)  +1).ToString();
			yield return new WaitForSeconds( 0.05f);
		}
		
		tokensSpinning = false;
		
	}
}
