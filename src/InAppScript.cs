/*
 * Runs coin purchases along two paths chosen by GameCenter.googleplay_support. When the flag is
 * set, a web flow posts the package number to a backend, opens the returned transaction on a
 * payment gateway page, waits for the app to resume and posts the id to a confirm endpoint.
 * Otherwise it buys Soomla store items, if the package tested by bazaarBillingSupport is
 * installed. A confirmed transaction becomes a purC record that InAppPurchaseCompleted validates,
 * credits, adds to saved totals and reports through sendSer. The pending transaction id is saved
 * under "tranid", so Start re-checks it and PurchaseURL confirms it before opening a new one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Diagnostics;
using Debug = UnityEngine.Debug;
using Soomla.Store;
using Soomla.Store.Example;
using UnityEngine.UI;

/// <summary>
/// Shape of the send endpoint's JSON reply. JsonUtility matches fields by exact name, so status and
/// Status are filled separately; CheckingTransAvilable reads only status and transId.
/// </summary>
[Serializable]
public class purst
{
	public int status;
	public long transId; 
	public int Status;
	public string Authority;
}
/// <summary>
/// Purchase record handed to InAppPurchaseCompleted; id carries the package as "coins_0" followed
/// by its number, and CheckValidation requires purchaseToken to equal orderId.
/// </summary>
[Serializable]
public class purC
{
	public string id;
	public string payload;
	public string purchaseToken;
	public string orderId;

}
/// <summary>
/// Shape of the confirm endpoint's reply. RequestURL_Check credits coins only for status 1, a
/// positive amount and a transId equal to the saved "tranid"; the parsed object is also embedded in
/// the purchase report.
/// </summary>
[Serializable]
public class conf
{
	public int status;
	public string transId; 
	public int amount;
	public string mobile;
	public string factorNumber;
	public string cardNumber;
	public bool active;
	public string date;
	public string message;
	public int Status;
	public string Authority;
}

public class InAppScript : MonoBehaviour
{
	/// <summary>
	/// Payload attached to each Soomla purchase and required by CheckValidation; the web path
	/// copies it into purC.payload, so both paths pass the same check.
	/// </summary>
	const string payloadConst = "fan96"; 
	const int marketId = 1;
	#region variables


	/// <summary>
	/// Set by the most recent Awake; send_billing_support calls through it.
	/// </summary>
	public static InAppScript _inapp;
	private static ExampleEventHandler soomlaHandler;
	public static string msgfd;

	/// <summary>
	/// Makes InAppPurchaseInitialize run once; it is set before the work, so a failed attempt is
	/// not repeated.
	/// </summary>
	bool lastInitialize = false;
	/// <summary>
	/// Set by PurchaseURL and cleared when SetMessageToError shows its dialog; while false that
	/// method stays silent, so the startup check of an old transaction shows no failed-payment
	/// dialog.
	/// </summary>
	bool currentPurchase = false;
	/// <summary>
	/// Set when PurchaseURL defers to confirming a saved transaction; RequestURL_Check then
	/// restarts PurchaseURL with pur_id unless the check credits coins.
	/// </summary>
	bool fastStoreCheck = false;
	int pur_id = 0;

	/// <summary>
	/// Last reply parsed by RequestURL_Check; null until one parses, and attached to the server
	/// report.
	/// </summary>
	conf factor_data;

	/// <summary>
	/// Set just before the gateway page opens and cleared by OnApplicationPause(false), which holds
	/// RequestURL until the player returns.
	/// </summary>
	bool applicationPause = false;
	#endregion
	 
	#region Awake Start

	/// <summary>
	/// Keeping the object across scene loads means its running coroutines, such as the wait on the
	/// gateway, are not stopped by a scene change.
	/// </summary>
	void Awake ()
	{					
		_inapp = this;
		DontDestroyOnLoad (this.gameObject);

		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}
 
	/// <summary>
	/// Initialization runs first, so a pending transaction check starts before the
	/// market-availability reports.
	/// </summary>
	void Start ()
	{
		InAppPurchaseInitialize ();
		GameCenter.SetupUserID ();

		StartCoroutine (send_billing_support ());
	}
	#endregion

	#region bazaar apis

	public bool bazaarBillingSupport ()
	{
		// Availability is judged only by whether a launch intent exists for the package.
		return IsAppInstalled ("com.farsitel.bazaar");
	}

	public bool amirzaInAppInstalled ()
	{
		return IsAppInstalled ("com.CyveFen.Amirza"); 
	}

	public bool kalamInAppInstalled ()
	{
		return IsAppInstalled ("com.renneno.kalamatic"); 
	}
	/// <summary>
	/// Checks any package name through IsAppInstalled.
	/// </summary>
	public bool CustomInAppInstalled (string package_name)
	{
		return IsAppInstalled (package_name); 
	}

	#endregion
	#region store checking
	public void InAppPurchaseInitialize ()
	{
		// Any exception from the loads or the Soomla start is swallowed; lastInitialize is already
		// true, so no second attempt is made.
		try {
			if (!lastInitialize) {
				lastInitialize = true;

				string ktrans01 = GameCenter.LoadGame ("tranid", "0");
				// A saved id means an earlier web payment may be unconfirmed, so it is confirmed
				// now; with currentPurchase still false, a network or status failure shows no
				// dialog.
				if (ktrans01 != "0" && ktrans01 != string.Empty) {
					PurchaseURL_Check (ktrans01);
				}
				soomlaHandler = new ExampleEventHandler ();
				SoomlaStore.Initialize (new MuffinRushAssets ());
			}
		} catch {

		}
	}

	public bool GetAInternetAccess ()
	{
		bool rsk = false;
		// Reachability only reports that some network type is available, not that the backend
		// answers.
		if (Application.internetReachability != NetworkReachability.NotReachable) {		
			rsk = true;
		}
		return rsk; 
	}

	public void InAppPurchaseLaunch (int id)
	{
		// The web path needs reachability; the store path needs the package checked by
		// bazaarBillingSupport.
		if (GameCenter.googleplay_support) { 
			if (GetAInternetAccess ()) {
				PurchaseURL (id);
			} else {
				SetMessageToIntenetAccess ();
			}
		} else {
			if (bazaarBillingSupport ()) {
				// Seeded with the first package, so an id outside 1 to 8 and -2 still buys
				// coins01; id 9, for example, buys the same item as id 1.
				string payload = MuffinRushAssets.coins01.ItemId;
				switch (id) {
				case 1:
					payload = MuffinRushAssets.coins01.ItemId;
					break;
				case 2:
					payload = MuffinRushAssets.coins02.ItemId;
					break;
				case 3:
					payload = MuffinRushAssets.coins03.ItemId;
					break;
				case 4:
					payload = MuffinRushAssets.coins04.ItemId;
					break;
				case 5:
					payload = MuffinRushAssets.coins05.ItemId;
					break;
				case 6:
					payload = MuffinRushAssets.coins06.ItemId;
					break;
				case 7:
					payload = MuffinRushAssets.coins07.ItemId;
					break;
				case 8:
					payload = MuffinRushAssets.coins08.ItemId;
					break;
				case -2:
					payload = MuffinRushAssets.specialcoins.ItemId; 
					break;
				}
				StoreInventory.BuyItem (payload, payloadConst);
			} else {
				SetMessageToNoBazaar ();
			}
		}
	}
	#endregion 



	/// <summary>
	/// Shows the store-error dialog with a single OK button; a null error_str gets a default text.
	/// </summary>
	void FailedRequestURL (string error_str = null)
	{
		msgClass mG = new msgClass ();
		mG.message_id = "FailedRequest";
		mG.title_text = "خطای فروشگاه";
		mG.ok_button_text = ("قبول");
		mG.cancel_button = false;
		if (error_str == null) {
			error_str = "لطفا یک وقت دیگر وارد فروشگاه شوید!"; 
		}
		mG.description_text = error_str;
		MessageScript._message.ShowNewMessage (mG); 
	}

	bool CheckingTransAvilable (purst tSta)
	{
		// Only status 1 with a positive id passes; status 1 with transId 0 is rejected.
		if (tSta.status == 1 && tSta.transId > 0) {
			return true;
		}
		return false;
	}



	/// <summary>
	/// Starts a web purchase. If a transaction id is already saved, it is confirmed first with
	/// fastStoreCheck set, and the new purchase resumes from RequestURL_Check once that check ends
	/// without crediting coins.
	/// </summary>
	public void PurchaseURL (int id)
	{
		currentPurchase = true;
		// The loading panel stays up until one of the request coroutines hides it.
		GameManager._interface.LoadingTopPanel (true);
		Debug.Log ("[start processing...]");
		string ktrans01 = GameCenter.LoadGame ("tranid", "0");

		if (ktrans01 != "0") {
			pur_id = id;
			fastStoreCheck = true; 
			PurchaseURL_Check (ktrans01);
			return;
		}
		fastStoreCheck = false;

		string Url01 = ("https://backend.example/fandogh/Purchases/google_code/res/send.php"); 

		Debug.Log ("amount: " + id);
		WWWForm Form01 = new WWWForm (); 
		// The backend receives the package number in the amount field.
		Form01.AddField ("amount", id);
		// Creating the WWW starts the request; RequestURL yields on it.
		WWW WWWUrl01 = new WWW (Url01, Form01);

		StartCoroutine (RequestURL (WWWUrl01));

	}





	/// <summary>
	/// Saves the new transaction id under "tranid" before leaving the app, so if the app is closed
	/// during payment, the startup check in InAppPurchaseInitialize can still confirm it.
	/// </summary>
	IEnumerator RequestURL (WWW www)
	{
		yield return www;
		if (www.error == null) {
			Debug.Log ("[COMPLETED]: " + www.text);
			purst tSta = JsonUtility.FromJson<purst> (www.text); 
			Debug.Log (tSta);
			// A null parse result is handled as a failed payment.
			if (tSta == null) {
				Debug.Log ("[ERROR]: " + www.error);
				GameManager._interface.LoadingTopPanel (false);
				FailedRequestURL ("اشکال در پرداخت!\nلطفا یک وقت دیگر مجددا تلاش کنید.");
				yield break;
			}
			bool trans_act = false;
			if (CheckingTransAvilable (tSta)) {
				trans_act = true;
				GameCenter.SaveGame ("tranid", tSta.transId.ToString ());
				Debug.Log ("[COMPLETED]: " + tSta.transId);
				yield return new WaitForEndOfFrame (); 
				// Set before OpenURL so the wait loop below cannot finish before the pause event
				// arrives.
				applicationPause = true; 
				Application.OpenURL ("https://pay.ir/payment/gateway/" + tSta.transId);
				GameManager._interface.LoadingTopPanel (true);
			} else {
				Debug.Log ("[ERROR]: TransID is " + tSta.transId);
				GameManager._interface.LoadingTopPanel (false);
				FailedRequestURL ("تراکنش نامعتبر است!");
			}
			if (trans_act) {

				// Ends only after OnApplicationPause(false) clears the flag, that is, once the
				// player is back in the app.
				while (applicationPause) {
					yield return new WaitForEndOfFrame (); 
				}
				yield return new WaitForSeconds (0.05f);
				
				// The id is turned back into the same string saved above, so RequestURL_Check's
				// comparison with "tranid" matches.
				PurchaseURL_Check (tSta.transId.ToString ());

			}
		} else {
			Debug.Log ("[ERROR]: " + www.error);
			GameManager._interface.LoadingTopPanel (false);

			FailedRequestURL ("اشکال در پرداخت!\nلطفا چند دقیقه دیگر مجددا تلاش کنید."); 
		}
	
	} 



	/// <summary>
	/// Posts a transaction id to the confirm endpoint; it is called by the startup check, by
	/// PurchaseURL's pending branch and by RequestURL after the gateway.
	/// </summary>
	public void PurchaseURL_Check (string transId)
	{ 
		Debug.Log ("[start processing...]"); 
		string Url01 = ("https://backend.example/fandogh/Purchases/google_code/confirm.php"); 
		WWWForm Form01 = new WWWForm (); 
		Form01.AddField ("id", transId); 
		WWW WWWUrl01 = new WWW (Url01, Form01); 
		
		StartCoroutine (RequestURL_Check (WWWUrl01));
	}

	/// <summary>
	/// Parses the confirm reply and credits the package derived from amount through
	/// GetRialPricePackage. When started as a pending check (fastStoreCheck), any outcome other
	/// than crediting deletes the saved id and restarts PurchaseURL with pur_id.
	/// </summary>
	IEnumerator RequestURL_Check (WWW www)
	{
		bool paySus = false; 
		yield return www;
	
		// GameManager may not exist yet during the startup check, so the panel is hidden only when
		// it is present.
		if (GameManager._interface) {
			GameManager._interface.LoadingTopPanel (false);
		}
	  
		if (www.error == null) {
			try {
				// FromJson throws on text that is not valid JSON, which leads into the catch
				// branch.
				factor_data = JsonUtility.FromJson<conf> (www.text);

				Debug.Log ("Trans: " + factor_data);
			} catch { 
				// setFailed acts as a one-shot flag: the invalid-transaction dialog is shown once,
				// then the flag is cleared.
				if (GameManager._interface.setFailed) {
					TokenFailed ();
					GameManager._interface.setFailed = false;
				}
				Debug.Log ("Error: " + www.text);
				// A failed pending check drops the saved id and restarts the purchase the player
				// asked for; yield break skips the retry further down, so it runs once.
				if (!fastStoreCheck) { 
					SetMessageToError (); 
				} else {
					fastStoreCheck = false;
					GameCenter.DeleteKey ("tranid");
					PurchaseURL (pur_id);
					Debug.Log ("Delete Trans!");
				}
				yield break;
			}  
			if (factor_data.status == 1 && factor_data.amount > 0 && factor_data.transId != null) {
				string transId_store = GameCenter.LoadGame ("tranid", "0");
				// A reply for a transaction other than the one saved is ignored.
				if (factor_data.transId == transId_store) {

					Debug.Log ("[COMPLETED]: " + www.text); 

					bool act = true;
					// Waits for GameManager to exist; at least one frame passes even when it
					// already does, because the yield follows the check.
					while (act) {
						if (GameManager._interface != null) {
							act = false;
						}
						yield return new WaitForEndOfFrame ();
					}

					purC purchase = new purC ();
  
					purchase.orderId = transId_store;
					purchase.purchaseToken = transId_store; 
					// Example: if GetRialPricePackage returns 3, id becomes "coins_03", which
					// InAppPurchaseCompleted parses back to 3.
					purchase.id = "coins_0" + (GameManager._interface.GetRialPricePackage (factor_data.amount));
					purchase.payload = payloadConst;
					InAppPurchaseCompleted (purchase);
					// The saved id is removed only after crediting, which ends the pending state
					// for this transaction.
					GameCenter.DeleteKey ("tranid");
					paySus = true;

				}  
			} else {
				Debug.Log ("[ERROR]: TransID is " + www.text);
			}
		} else {
			// Network errors show a dialog only for a direct purchase; a pending check falls
			// through to the retry below.
			if (!fastStoreCheck) {
				SetMessageToError ();
			}
			Debug.Log ("[ERROR]: " + www.error); 
		}
		if (fastStoreCheck && !paySus) {
			GameCenter.DeleteKey ("tranid");
			PurchaseURL (pur_id);
		} 
		// Reset on every path that reaches the end, so the next call runs as a plain check.
		fastStoreCheck = false; 
	}


	/// <summary>
	/// Shows the invalid-transaction dialog and passes a failure tag to send_shop_detail when
	/// GameManager exists.
	/// </summary>
	void TokenFailed ()
	{
		msgClass mG = new msgClass ();
		mG.cancel_button = false;
		mG.message_id = "Null!";
		mG.title_text = ("پیگیری خرید");
		mG.ok_button_text = ("بستن");
		mG.description_text = ("تراکنش وارد شده نامعتبر است.");
		MessageScript._message.ShowNewMessage (mG);
		if (GameManager._interface) {
			GameManager._interface.send_shop_detail ("ErrorInDirectShop_TokenFailed");
		}
	}


	/// <summary>
	/// Shown by InAppPurchaseLaunch when the web path finds no reachable network.
	/// </summary>
	void SetMessageToIntenetAccess ()
	{
		msgClass mG = new msgClass ();
		mG.cancel_button = false;
		mG.message_id = "NoIntenetAccess";
		mG.title_text = ("فروشگاه سکه");
		mG.ok_button_text = ("قبول");
		mG.description_text = ("لطفا به اینترنت متصل شوید سپس مجددا تلاش کنید.");
		MessageScript._message.ShowNewMessage (mG);
	}

	void SetMessageToError ()
	{
		// Shows the dialog at most once per PurchaseURL call, because the flag set there is
		// cleared after showing.
		if (!currentPurchase) {
			return;
		}
		msgClass mG = new msgClass ();
		mG.ok_button = true; 
		mG.cancel_button = false;
		mG.message_id = "PurchaseError";
		mG.title_text = ("پرداخت ناموفق");
		mG.ok_button_text = ("بستن");
		mG.description_text = ("پرداخت کامل انجام نشد!");
		MessageScript._message.ShowNewMessage (mG);
		currentPurchase = false;
		if (GameManager._interface) {
			GameManager._interface.send_shop_detail ("ErrorInDirectShop");
		}
	}

	/// <summary>
	/// Offers OK and a cancel button; MessageRespond later receives this message_id with 1 or -1.
	/// </summary>
	void SetMessageToNoBazaar ()
	{
		msgClass mG = new msgClass ();
		mG.cancel_button = true;
		mG.message_id = "NoBazaarAccess";
		mG.title_text = ("خرید سکه");
		mG.cancel_button_text = ("بعدا");  
		mG.ok_button_text = ("قبول");
		mG.description_text = ("برای خرید سکه از فروشگاه، بازار را نصب کنید.");
		MessageScript._message.ShowNewMessage (mG);
	}

	public void InAppPurchaseCancel ()
	{
		GameManager._interface.send_shop_detail ("InAppPurchaseCancel");
	}



	/// <summary>
	/// Unity passes true when the app goes to the background and false on return; the false call
	/// ends RequestURL's wait.
	/// </summary>
	void OnApplicationPause (bool pauseStatus)
	{
		Debug.Log (pauseStatus); 
		applicationPause = pauseStatus;
	}

	/// <summary>
	/// Credits a validated purchase, then updates the running totals and reports to the server.
	/// "priceCo" is incremented before AddPurchaseToServer reads it, so the third purchase reports
	/// price_counter 3.
	/// </summary>
	public void InAppPurchaseCompleted (purC purchase)
	{
		bool ak = CheckValidation (purchase);
		if (ak) {
			// Strips the prefix and parses the rest; "coins_05" gives 5.
			int pack_n = int.Parse (purchase.id.Replace ("coins_0", string.Empty));
			int getcoins = GameManager._interface.GetCoinsPackage (pack_n);


			StartCoroutine (AddCoinsByShop (getcoins));
			// purcu holds the total coins ever bought and feeds GetGamePay.
			int all_pur = PlayerPrefs.GetInt ("purcu", 0);
			all_pur += getcoins;
			PlayerPrefs.SetInt ("purcu", all_pur);
			GameCenter.SendTag ("CoinsPurchase", all_pur);

			
			int purchases = GameCenter.LoadGame ("priceCo", 0);
			purchases += 1;
			GameCenter.SaveGame ("priceCo", purchases);

			AddPurchaseToServer (all_pur, getcoins, pack_n, purchase.purchaseToken);

			if (GameManager._interface) {
				GameManager._interface.send_shop_detail (purchase.id);
			}
		} else {
			InvalidPurchaseMessage (); 
			if (GameManager._interface) {
				GameManager._interface.send_shop_detail ("InvalidPurchases");
			}
		}

	} 

	/// <summary>
	/// True once any coins have been bought, judged by the purcu total.
	/// </summary>
	public bool GetGamePay ()
	{
		bool foo = false;

		int cc = PlayerPrefs.GetInt ("purcu", 0);
		if (cc > 0) {
			foo = true;
		}
		return foo;
	}

	/// <summary>
	/// Shows the purchase message, then animates the coins from 1.5 units right of the message's
	/// coin anchor and closes the shop panels.
	/// </summary>
	public IEnumerator AddCoinsByShop (int coins)
	{  

		yield return new WaitForEndOfFrame ();
		yield return new WaitForSeconds (0.05f);
		GameManager._interface.PurchaseCompletedMessage (coins);

		yield return new WaitForSeconds (0.15f);

		Vector3 addPos = MessageScript._message.transformCoins.position + new Vector3 (1.5f, 0, 0);
		StartCoroutine (GameManager._interface.AddCoins (coins, addPos, new Vector3 (1.3f, 1.3f, 1.3f), true));
		GameManager._interface.openHiddenBookPanel = false;
		GameManager._interface.gameShopPanel.gameObject.SetActive (false);
	}

	/// <summary>
	/// Shown when CheckValidation rejects a purchase.
	/// </summary>
	public void InvalidPurchaseMessage ()
	{
		msgClass mG = new msgClass ();
		mG.cancel_button = false;
		mG.message_id = "InvalidPurchase";
		mG.title_text = ("خرید سکه");
		mG.ok_button_text = ("قبول");
		mG.description_text = ("اشکال در خرید!");
		MessageScript._message.ShowNewMessage (mG);
	}

	/// <summary>
	/// Builds the purchase report: adds the package price to the saved "tPrice" total, gathers
	/// player progress and the current screen, and posts the JSON in the purchaseClass field to one
	/// of two endpoints chosen by googleplay_support.
	/// </summary>
	void AddPurchaseToServer (int all_pur, int cur_pur, int packge, string token)
	{
		int price = GameCenter.LoadGame ("priceCo", 0);
		int cur_price = GameManager._interface.GetPricePackage (packge);
		int tot_pr = GameCenter.LoadGame ("tPrice", 0);
		tot_pr += cur_price;
		GameCenter.SaveGame ("tPrice", tot_pr);

		sendSer sentToS = new sendSer ();

		string jsonH = string.Empty;

		purData pd = new purData ();

		pd.factor_data = factor_data;


		int daily = PlayerPrefs.GetInt ("dbc", 0);

		store pj = GameManager._interface.LoadJsonLevels ();
		int video_ads = PlayerPrefs.GetInt ("vads", 0);
		int tips = PlayerPrefs.GetInt ("glvl", 0);
		string ad = GameCenter.LoadGame ("inDate", string.Empty); 


		// Main menu gives "Menu", or "Challenge Menu" while the daily challenge menu is open;
		// elsewhere the label is "Level", "Challenge" with the challenge timer running, or "Replay
		// Challenge" once all challenge steps are done.
		string level_type = "Level";
		if (GameManager._interface.mainMenu) {
			level_type = "Menu"; 
			if (GameManager._interface.dailyChallenge_menu.gameObject.activeSelf) {
			
				level_type = "Challenge Menu"; 
			
			}
		} else {
			level_type = "Level"; 
			if (GameCenter.challengeTimer) {
				level_type = "Challenge";
				if (GameManager._interface.finishAllStepChallenge) {
					level_type = "Replay Challenge";
				}
			} 
		}
			
		pd.challenge_days = GameCenter.new_chtag.id;
		pd.replay_today = GameCenter.new_chtag.re_today;
		pd.replay_coins = GameCenter.new_chtag.re_coins;
		pd.replay_video = GameCenter.new_chtag.re_video;
		pd.today_score = GameCenter.new_chtag.day_score;
		pd.replay_score = GameCenter.new_chtag.score;
		pd.wins = GameCenter.new_chtag.win;
		pd.lost = GameCenter.new_chtag.lost;

		string hintCoins = GameManager.hintCoins.ToString ();

		pd.tips = tips;
		osapp.Vector2 word_leve = GameManager._interface.hiddenWordLevel;
		pd.word_level = word_leve.b;
		pd.word_find = word_leve.c;

		pd.token = token;
		pd.packageName = "coins_0" + packge; 
		pd.coins_purchases = all_pur;
		pd.price_purchases = tot_pr;
		pd.price_counter = price;
		pd.buy = cur_pur;
		pd.price = cur_price;
		// Example: package 2 with pd.price 5000 on the third purchase begins "2 -- [Price 5000] --
		// [No 3]".
		pd.name = packge + " -- [Price " + pd.price + "] -- [No " + price + "] -- [Level " + pj.allLv + "] -- [Hint " + tips + "] -- [Days " + daily + "] -- [Video " + video_ads + "] -- [" + level_type + "] -- [v" + Application.version + "] -- [Token " + token + "]-- [Offer " + hintCoins + "]";
		pd.coins = GameCenter.w_coins;
		pd.level = pj.allLv;
		pd.days = daily;
		pd.guid = GameCenter.onesignal_userid;
		pd.videoAds = video_ads;
		pd.version = "Version " + Application.version;
		// Local time, formatted in the device's current culture.
		pd.date = DateTime.Now.ToString (); 
		pd.register_date = ad;
		pd.hash = "SERVER_HASH_PLACEHOLDER";
		// If serializing or building throws, only a divider line is logged and nothing is sent;
		// the local totals above are already saved.
		try {  
			jsonH = JsonUtility.ToJson (pd, true); 
			if (GameCenter.googleplay_support) {
				sentToS.Build (
					"http://backend.example/fandogh/Purchases/Purchase_GooglePlay.php", 
					"purchaseClass", 
					jsonH);
			} else {
				sentToS.Build (
					"http://backend.example/fandogh/Purchases/Purchase.php", 
					"purchaseClass", 
					jsonH);
			}
			// Build already started the request; this coroutine only waits for it and logs the
			// result.
			StartCoroutine (sentToS.StartConnection ()); 
			Debug.Log ("Purchase sent: " + pd.packageName);
		} catch {
			Debug.Log ("-----------------------------------");
		} 
	}

	public bool CheckValidation (purC purchase)
	{
		bool foo = false;
		// Example: token and orderId both "123" with the matching payload pass; "12" fails the
		// length test.
		if (purchase.payload == payloadConst
		    && purchase.purchaseToken.Length > 2
		    && purchase.orderId.Length > 2
		    && purchase.purchaseToken == purchase.orderId) {
			foo = true;
		}
		return foo;
	}

	/// <summary>
	/// Reports three package checks to analytics, each tagged with the market name and spaced by a
	/// frame and half a second.
	/// </summary>
	public IEnumerator send_billing_support ()
	{
		yield return new WaitForEndOfFrame ();
		bool inSupport = _inapp.bazaarBillingSupport ();
		GameCenter.OnSendAnalyticsEvent (
			("Markets_" + GameCenter.market_name), 
			("Bazaar: " + inSupport.ToString ()), 
			null, -1);
		yield return new WaitForEndOfFrame ();
		yield return new WaitForSeconds (0.5f);
		inSupport = _inapp.amirzaInAppInstalled ();
		GameCenter.OnSendAnalyticsEvent (
			("Markets_" + GameCenter.market_name), 
			("Amirza: " + inSupport.ToString ()), 
			null, -1);

		yield return new WaitForEndOfFrame ();
		yield return new WaitForSeconds (0.5f);
		inSupport = _inapp.kalamInAppInstalled ();
		GameCenter.OnSendAnalyticsEvent (
			("Markets_" + GameCenter.market_name), 
			("Kalamatic: " + inSupport.ToString ()), 
			null, -1);
	}
	#region IsAppInstalled function
	/// <summary>
	/// Asks the PackageManager for a launch intent; null means the package is absent or has no
	/// launcher entry. An exception in that lookup also leaves null, and any exception from the
	/// outer calls returns false.
	/// </summary>
	public static bool IsAppInstalled (string bundleID)
	{
		try {
			AndroidJavaClass up = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
			AndroidJavaObject ca = up.GetStatic<AndroidJavaObject> ("currentActivity");
			AndroidJavaObject packageManager = ca.Call<AndroidJavaObject> ("getPackageManager");
			Debug.Log (" ********LaunchOtherApp ");
			AndroidJavaObject launchIntent = null;
			try {
				launchIntent = packageManager.Call<AndroidJavaObject> ("getLaunchIntentForPackage", bundleID);
			} catch (Exception ex) {
				Debug.Log ("exception" + ex.Message);
			}
			if (launchIntent == null) {
				return false;
			}
			else {
				return true;
			}
		} catch {
			return false;
		}
	}

	/// <summary>
	/// Caches the current activity and its application context; ShowToast runs this on first use.
	/// </summary>
	private void SetupToast ()
	{ 
		AndroidJavaClass unityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		currentActivity = unityPlayer.GetStatic<AndroidJavaObject> ("currentActivity");
		context = currentActivity.Call<AndroidJavaObject> ("getApplicationContext");
	}

	// Show the toast on the UI thread. We have to do this to access the UI thread
	public void ShowToast (string toastString)
	{
		// Stored in a field because the runnable takes no arguments; showToastInternal reads it
		// when it runs.
		this.toastString = toastString;
		if (currentActivity == null) {
			SetupToast ();
		}
		currentActivity.Call ("runOnUiThread", new AndroidJavaRunnable (showToastInternal));
	}

	private void showToastInternal ()
	{
		Debug.Log (this + ": Running on UI thread");

		AndroidJavaClass toast = new AndroidJavaClass ("android.widget.Toast");
		AndroidJavaObject javaString = new AndroidJavaObject ("java.lang.String", toastString);
		AndroidJavaObject toastObject = toast.CallStatic<AndroidJavaObject> ("makeText", context, javaString, toast.GetStatic<int> ("LENGTH_SHORT"));

		toastObject.Call ("show");
	}

	/// <summary>
	/// Null until SetupToast runs.
	/// </summary>
	AndroidJavaObject currentActivity;
	AndroidJavaObject context;
	string toastString;
	#endregion

}

/// <summary>
/// Report serialized with JsonUtility by AddPurchaseToServer; field names become JSON keys, so
/// renaming one changes what the server receives.
/// </summary>
[Serializable]
public class purData
{
	public int buy;
	public int price;

	public string packageName;

	/// <summary>
	/// Running totals: coins bought, prices paid and the purchase count.
	/// </summary>
	public int coins_purchases;
	public int price_purchases; 
	public int price_counter;
	public string token;


	public int coins;
	public int tips;
	public int level;
	public int days;

	public int challenge_days;
	public int replay_today;
	public int replay_coins;
	public int replay_video;
	public int today_score;
	public int replay_score;
	public int wins;
	public int lost;
	public int word_level;
	public int word_find;

	public int videoAds;
	public string hash;
	public string guid;
	public string name;
	public string version;
	public string date;
	public string register_date;
	public conf factor_data;
}


/// <summary>
/// Holds one form post: Build creates the WWW, which starts the request, and StartConnection waits
/// for it and logs the outcome; StartConnection needs Build to have run first.
/// </summary>
[Serializable]
public class sendSer
{

	WWW WWWUrl;

	public sendSer ()
	{

	}

	public void Build (string url, string fieldName, string jsonClass)
	{																
		WWWForm Form = new WWWForm ();
		Form.AddField (fieldName, jsonClass); 
		WWWUrl = new WWW (url, Form);	
	}

	public IEnumerator StartConnection ()
	{
		Debug.Log ("Loading...");  
		yield return WWWUrl;
		if (WWWUrl.error == null) {
			Debug.Log (WWWUrl.text);
		} else {
			Debug.LogWarning ("Error: " + WWWUrl.error);
		}
		Debug.Log ("Complete...");




	}

}
