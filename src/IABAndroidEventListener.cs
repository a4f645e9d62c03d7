/*
 * Receives Android in-app billing callbacks and turns them into game state. A purchase or restore
 * unlocks the game in Settings, saves it and removes the Flurry banner, and a refund locks the
 * game again. Failures, cancellations and failed restores only raise flags on GameSetup for other
 * code to read. Handlers attach to the static IABAndroidManager events in OnEnable and detach in
 * OnDisable. They use the GameSetup reference that Start finds by tag.
 */
using UnityEngine;

public class IABAndroidEventListener : MonoBehaviour
{	
	#region Unity lifecycle
	private GameSetup gameSetup;
	
	private void Start()
	{
		// Keeps the listener alive across scene loads, so billing callbacks still reach it after
		// the scene changes.
		DontDestroyOnLoad( this );
		gameSetup = GameObject.FindGameObjectWithTag("GameSetup").GetComponent<GameSetup>();
	}
	

	private void OnEnable()
	{
		// Listen to all events

		IABAndroidManager.billingSupportedEvent += billingSupportedEvent; 
		IABAndroidManager.purchaseSignatureVerifiedEvent += purchaseSignatureVerifiedEvent; 
		IABAndroidManager.purchaseSucceededEvent += purchaseSucceededEvent; 
		IABAndroidManager.purchaseCancelledEvent += purchaseCancelledEvent; 
		IABAndroidManager.purchaseRefundedEvent += purchaseRefundedEvent; 
		IABAndroidManager.purchaseFailedEvent += purchaseFailedEvent; 
		IABAndroidManager.transactionsRestoredEvent += transactionsRestoredEvent; 
		IABAndroidManager.transactionRestoreFailedEvent += transactionRestoreFailedEvent;
	}


	/// <summary>
	/// Mirrors OnEnable exactly, so the static events keep no handler for a disabled or destroyed
	/// listener.
	/// </summary>
	private void OnDisable()
	{
		// Remove all event handlers
		IABAndroidManager.billingSupportedEvent -= billingSupportedEvent; 
		IABAndroidManager.purchaseSignatureVerifiedEvent -= purchaseSignatureVerifiedEvent; 
		IABAndroidManager.purchaseSucceededEvent -= purchaseSucceededEvent; 
		IABAndroidManager.purchaseCancelledEvent -= purchaseCancelledEvent; 
		IABAndroidManager.purchaseRefundedEvent -= purchaseRefundedEvent; 
		IABAndroidManager.purchaseFailedEvent -= purchaseFailedEvent; 
		IABAndroidManager.transactionsRestoredEvent -= transactionsRestoredEvent; 
		IABAndroidManager.transactionRestoreFailedEvent -= transactionRestoreFailedEvent;
	}
	#endregion


	void billingSupportedEvent( bool isSupported )
	{
		// Support status is only logged, not stored.
		Debug.Log( "billingSupportedEvent: " + isSupported );
	}


	void purchaseSignatureVerifiedEvent( string signedData, string signature )
	{
		Debug.Log( "purchaseSignatureVerifiedEvent. signedData: " + signedData + ", signature: " + signature );
	}


	void purchaseSucceededEvent( string productId )
	{
		// The unlock is set and saved before any analytics event is sent.
		gameSetup.justBoughtGame = true;
		gameSetup.GetComponent<Settings>().isGameUnlocked = true;
		Settings.SaveSettings();
		var stats = new System.Collections.Generic.Dictionary<string, string>();
		// Each analytics event gets its own one-entry dictionary. Its values are read from fixed
		// slots of Settings.StatList, indices 6 through 9.
		stats.Add( "tiempo", gameSetup.GetComponent<Settings>().StatList[6].Value.ToString() );		
		FlurryAndroid.logEvent("TiempoDeJuego", stats, false);
		var stats2 = new System.Collections.Generic.Dictionary<string, string>();
		stats2.Add( "mundo", gameSetup.GetComponent<Settings>().StatList[6].Value.ToString() );
		stats2.Add( "nivel", gameSetup.GetComponent<Settings>().StatList[6].Value.ToString() );		
		FlurryAndroid.logEvent("UltimoNivel", stats2, false);	
		var stats3 = new System.Collections.Generic.Dictionary<string, string>();
		// Records whether GameSetup flagged the purchase as made from the thank screen.
		stats3.Add( "isThankScreen", gameSetup.boughtInThankScreen.ToString() );		
		FlurryAndroid.logEvent("LugarDeCompra", stats3, false);
		var stats4 = new System.Collections.Generic.Dictionary<string, string>();
		stats4.Add( "partidas", gameSetup.GetComponent<Settings>().StatList[7].Value.ToString() );		
		FlurryAndroid.logEvent("PartidasArcade", stats4, false);
		var stats5 = new System.Collections.Generic.Dictionary<string, string>();
		stats5.Add( "partidas", gameSetup.GetComponent<Settings>().StatList[8].Value.ToString() );		
		FlurryAndroid.logEvent("PartidasLocalClasico", stats5, false);
		var stats6 = new System.Collections.Generic.Dictionary<string, string>();
		stats6.Add( "partidas", gameSetup.GetComponent<Settings>().StatList[9].Value.ToString() );		
		FlurryAndroid.logEvent("PartidasOnlineClasico", stats6, false);		
		// The ad banner is removed once the game is unlocked.
		FlurryAndroid.destroyBanner();
		Debug.Log( "purchaseSucceededEvent: " + productId );
	}


	void purchaseCancelledEvent( string productId )
	{
		// Cancellation sets the same purchaseFailed flag as a failure, so readers of that flag
		// cannot tell the two apart.
		gameSetup.purchaseFailed = true;
		Debug.Log( "purchaseCancelledEvent: " + productId );
	}


	void purchaseRefundedEvent( string productId )
	{
		// A refund reverses the unlock and saves it. justBoughtGame is left unchanged.
		gameSetup.GetComponent<Settings>().isGameUnlocked = false;
		Settings.SaveSettings();
		Debug.Log( "purchaseRefundedEvent: " + productId );
	}


	void purchaseFailedEvent( string productId )
	{
		gameSetup.purchaseFailed = true;
		Debug.Log( "purchaseFailedEvent: " + productId );
	}


	void transactionsRestoredEvent()
	{
		// A restore unlocks the game like a purchase, but it sets justRestoredPurchase instead and
		// sends no analytics.
		gameSetup.justRestoredPurchase = true;
		gameSetup.GetComponent<Settings>().isGameUnlocked = true;
		Settings.SaveSettings();
		FlurryAndroid.destroyBanner();
		Debug.Log( "transactionsRestoredEvent" );
	}


	void transactionRestoreFailedEvent( string error )
	{
		// The error text is only logged; GameSetup receives just a flag.
		gameSetup.transactionRestoreFailed = true;
		Debug.Log( "transactionRestoreFailedEvent: " + error );
	}
}
