/*
 * Updates one UI item: callers push text, a progress fill and a shown-or-hidden state through the
 * setters, which write into the Image, Text and GameObject references set on the component.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemScript : MonoBehaviour {
	
	public int itemID;
	public Vector4 advID;
	public string itemUid;
	public Image progressUI;
	public Slider progressSliderUI;
	public Image warningUI, orginalUI;
	public Button buttonItem, buttonItem2;
	public Button [] extraButtonItem;
	public Text textUI, mainTextUI, mainTextV2UI;
	public Text [] extraTextUI;
	public GameObject [] eventShow;
	public GameObject [] eventHidden;

	void Start () {
	}

	public void ProgressUpdate(float value){
		progressUI.fillAmount = value;
	}

	public void SetText(string str){
		textUI.text = str;
	}

	public void SetMainText(string str){
		mainTextUI.text = str;
	}

	public void SetMainText2(string str){
		mainTextV2UI.text = str;
	}

	/// <summary>
	/// The id must fall within extraTextUI, or the index throws.
	/// </summary>
	public void SetExtraText(int id, string str){
		extraTextUI[id].text = str;
	}

	/// <summary>
	/// False turns eventShow objects on and eventHidden ones off, true does the reverse, and null
	/// slots are skipped.
	/// </summary>
	public void SetEvent(bool invertEvent){
		foreach(GameObject i in eventShow){
			if(i){
				i.SetActive(!invertEvent);
			}
		}
		foreach(GameObject i in eventHidden){
			if(i){
				i.SetActive(invertEvent);
			}
		}
	}
}
