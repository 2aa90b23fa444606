/*
 * Serializable gift-code data: gCode pairs a version string with an array of giftCode records
 * holding flags, strings, a code and coin, gem and limit counts. GiftCodeGenerate does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class gCode{
	public string currentVersion;
	public giftCode[] giftCode;
	public gCode(){
	}
	/// <summary>
	/// The array's slots stay null until filled, and a negative max throws.
	/// </summary>
	public gCode(int max){
		giftCode = new giftCode[max];
	}
}
[System.Serializable]
public class giftCode{
	public bool enabled;
	public bool storeCode;
	public string isDate;
	public string playerUdId;
	public string code;
	public int coinsNumber;
	public int gemsNumber;
	public int limitedCode;
	public giftCode(){}
}

public class GiftCodeGenerate : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
