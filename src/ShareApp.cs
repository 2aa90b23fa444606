/*
 * Shares text or a PNG through an Android chooser, using Unity's Java bridge. The ShareImage
 * coroutine first has SetScreenshot write the image to persistent storage, either a bundled logo
 * or a camera render. It then waits, shows the loading panel and calls the path-based ShareImage.
 * Failures in either step surface only through errorShared, which the coroutine reads afterwards.
 * The "scounter" player pref numbers the screenshot files, so each new file replaces the previous
 * one.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;

public class ShareApp {

	/// <summary>
	/// Set by SetScreenshot when it finishes, whether or not it succeeded, and polled by the
	/// coroutine.
	/// </summary>
	private bool saveImage = false;
	/// <summary>
	/// Raised by a failed save or a failed share.
	/// </summary>
	private bool errorShared = false;
	private int screen_counter = 0;

	public ShareApp(){

	}

	/// <summary>
	/// The subject goes into the intent extras and also titles the chooser.
	/// </summary>
	public void ShareText(string subject, string body){

		AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
		AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");

		intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
		intentObject.Call<AndroidJavaObject>("setType","text/plain");

		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subject);
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), body);

		AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");

		AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, subject);
		currentActivity.Call ("startActivity", chooser);

	}

	/// <summary>
	/// smallSizeID divides the screen size and is clamped to at least 1, so a value of 2 on a
	/// 1080x1920 screen saves 540x960.
	/// </summary>
	public IEnumerator ShareImage(string strDes, bool storeLogo, float smallSizeID = 1f){

		saveImage = false;
		errorShared = false;
		string filename = "fandogh_screen";
		if(storeLogo){
			filename = "fandogh_logo";
		}
		string path_s = Application.persistentDataPath + "/";
		SetScreenshot (Mathf.Max(1f, smallSizeID), path_s, filename, storeLogo, screen_counter);

		// SetScreenshot runs synchronously and sets saveImage before it returns, so this loop
		// exits at once.
		while(!saveImage){
			yield return new WaitForEndOfFrame ();
		}
		yield return new WaitForEndOfFrame ();
		if(GameManager._interface){
			GameManager._interface.LoadingTopPanel (true);
		}
		yield return new WaitForSeconds (0.4f);

		if(!errorShared){
			// Rereads the counter that SetScreenshot just stored, so the shared path matches the
			// written file.
			screen_counter = PlayerPrefs.GetInt("scounter", 0);
			string fullpath = path_s + filename + screen_counter + ".png";
			if(storeLogo){
				fullpath = path_s + filename + ".png";
			}
			ShareImage (strDes, fullpath);
		}
		if(errorShared){
			// The error panel is reached without the null check used above, so _interface must be
			// set when a save or the share fails.
			if(storeLogo){
				GameManager._interface.send_share_detail("game_share_error");
			}else{
				GameManager._interface.send_share_detail("chapter_share_error");
			}
		}

		if(GameManager._interface){
			GameManager._interface.LoadingTopPanel (false);
		}	
	}

	/// <summary>
	/// The logo branch copies the bytes of a text asset to a fixed name. The screenshot branch
	/// renders the main camera off-screen at the reduced size.
	/// </summary>
	private void SetScreenshot(float smallSizeID, string path, string filename, bool storeLogo, int s_counter){
		try{
			if(storeLogo){
				TextAsset bintext = Resources.Load( Path.GetFileNameWithoutExtension("FandoghLogo") ) as TextAsset;
				Debug.Log(bintext.name);
				File.WriteAllBytes(path + filename + ".png", bintext.bytes);
			}else{
				int width = (int)(Screen.width / smallSizeID);
				int height = (int)(Screen.height / smallSizeID);
				var screenshotTexture = new RenderTexture(width, height, 24);
				// The camera renders into the texture instead of the screen. ReadPixels copies
				// from RenderTexture.active, and both are reset afterwards so the camera draws to
				// the screen again.
				Camera.main.targetTexture = screenshotTexture;
				Texture2D screenShot = new Texture2D(width, height, TextureFormat.RGB24, false);
				Camera.main.Render();
				RenderTexture.active = screenshotTexture;
				screenShot.ReadPixels(new Rect(0, 0, width, height), 0, 0);
				Camera.main.targetTexture = null;
				RenderTexture.active = null;
				UnityEngine.Object.Destroy(screenshotTexture);
				byte[] bytes = screenShot.EncodeToPNG();
				UnityEngine.Object.Destroy(screenShot);
				
				// With a stored 4, file 4 is deleted, file 5 is written, and 5 is stored for the
				// coroutine to read.
				screen_counter = PlayerPrefs.GetInt("scounter", 0);
				
				string fn_old = path + filename + screen_counter + ".png";
				screen_counter++;
				string fn = path + filename + screen_counter + ".png";
				
				if(File.Exists(fn_old)){
					File.Delete(fn_old);
				}
				
				PlayerPrefs.SetInt("scounter", screen_counter);
				
				File.WriteAllBytes(fn, bytes);
			}
			Debug.Log(string.Format("Took screenshot to: {0}", filename));
		}catch{
			// Any exception in either branch only raises the flag, and saveImage is still set
			// below so the coroutine moves on.
			errorShared = true;
		}
		saveImage = true;
	}

	/// <summary>
	/// Errors set errorShared, which the coroutine checks once this returns and reports.
	/// </summary>
	public void ShareImage(string shareText, string imagePath){
		try{
			string subject = string.Empty;
			AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
			AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
			intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
			AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
			AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse","file://" + imagePath);
			intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
			intentObject.Call<AndroidJavaObject>("setType", "image/png");
			intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), shareText);
			AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject currentActivity_ = unity.GetStatic<AndroidJavaObject>("currentActivity");
			AndroidJavaObject chooser_ = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, subject);
			currentActivity_.Call("startActivity", chooser_);
		}catch{
			errorShared = true;
		}
	}
}
