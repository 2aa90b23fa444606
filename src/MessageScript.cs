/*
 * Defines dialog settings and the panel that shows them. Callers fill a msgClass, whose
 * constructor sets up a text dialog with OK and cancel buttons, and pass it to ShowNewMessage on
 * the static _message instance. The panel's itemUid keeps the message_id, so the button handlers
 * report it to GameManager.MessageRespond with 1 or -1 before hiding the panel.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class msgClass
{
	/// <summary>
	/// Becomes the panel height in ShowNewMessage.
	/// </summary>
	public int windows_scale;

	public string message_id;
	public string title_text;
	public string description_text;

	public bool ok_button;
	public bool cancel_button;
	public bool coins_ui;
	public bool text_box;
	public bool line_box;
	public bool hand_tutorial;

	public string ok_button_text;
	public string cancel_button_text;
	public string coins_ui_text;

	public string adv_title_text;
	/// <summary>
	/// Shown only when text_box is false.
	/// </summary>
	public string adv_description_text, adv_end_description_text;
	public Sprite adv_icon;

	public msgClass ()
	{
		ok_button = true;
		cancel_button = true;
		coins_ui = false;
		text_box = true;
		line_box = false;
		hand_tutorial = false;

		coins_ui_text = "+50"; 
		ok_button_text = ("قبول");
		cancel_button_text = ("نه");   
		adv_title_text = string.Empty; 
		adv_description_text = string.Empty; 
		adv_end_description_text = string.Empty;
		windows_scale = 320;
		adv_icon = null;
	}
}

public class MessageScript : MonoBehaviour
{ 
	
	public ItemScript messagePanel;

	public static MessageScript _message;

	void Awake ()
	{
		_message = this;
	}

	/// <summary>
	/// Every option is applied to the one shared panel, so each value from the previous message is
	/// overwritten rather than kept.
	/// </summary>
	public void ShowNewMessage (msgClass mOption)
	{  
		messagePanel.eventHidden [0].SetActive (mOption.text_box);

		RectTransform progressTransform = messagePanel.progressUI.GetComponent<RectTransform> ();
		progressTransform.sizeDelta = new Vector2 (progressTransform.sizeDelta.x, mOption.windows_scale);
		messagePanel.itemUid = (mOption.message_id);

		messagePanel.SetText (mOption.title_text);
		messagePanel.SetMainText (mOption.description_text);
		messagePanel.SetMainText2 (mOption.coins_ui_text); 
		messagePanel.buttonItem.gameObject.SetActive (mOption.ok_button);
		messagePanel.buttonItem2.gameObject.SetActive (mOption.cancel_button);
		// The extra button appears only when cancel is hidden, giving a single-button layout.
		messagePanel.extraButtonItem [0].gameObject.SetActive (!mOption.cancel_button);
		messagePanel.eventShow [0].SetActive (mOption.coins_ui);
		messagePanel.warningUI.gameObject.SetActive (mOption.line_box);
		messagePanel.eventHidden [1].SetActive (mOption.hand_tutorial);

		messagePanel.SetExtraText (0, mOption.ok_button_text); 
		messagePanel.SetExtraText (1, mOption.cancel_button_text);


		// Turning the panel off and on again re-runs OnDisable and OnEnable on its components,
		// even if it was already open.
		messagePanel.gameObject.SetActive (false);
		messagePanel.gameObject.SetActive (true);
	

		// adv styles --
		messagePanel.extraTextUI [2].gameObject.SetActive (!mOption.text_box);
		messagePanel.extraTextUI [3].gameObject.SetActive (!mOption.text_box);

		messagePanel.SetExtraText (2, mOption.adv_title_text);
		messagePanel.SetExtraText (3, mOption.adv_description_text);
		messagePanel.SetExtraText (4, mOption.adv_end_description_text);

		bool showIcon = false;
		// The icon slot shows only when a sprite is given, though the sprite is assigned either
		// way.
		if (mOption.adv_icon == null) {
			showIcon = false;
		} else {
			showIcon = true;
		}

		messagePanel.eventHidden [2].SetActive (showIcon);
		messagePanel.eventHidden [2].GetComponent<Image> ().sprite = mOption.adv_icon;
	}

	/// <summary>
	/// Starting point for the coin animation in InAppScript.AddCoinsByShop.
	/// </summary>
	public Transform transformCoins {
		get {
			return messagePanel.orginalUI.transform;
		}
	}

	public void CloseMessage ()
	{
		messagePanel.gameObject.SetActive (false);
	}

	public void Button_Ok (ItemScript mgScript)
	{
		// itemUid holds the message_id set by ShowNewMessage, so the response names which dialog
		// was answered.
		GameManager._interface.MessageRespond (mgScript.itemUid, 1);
		mgScript.gameObject.SetActive (false);
	}

	public void Button_Cancel (ItemScript mgScript)
	{
		GameManager._interface.MessageRespond (mgScript.itemUid, -1);
		mgScript.gameObject.SetActive (false);
	}
}
