/*
 * Banner click handler that passes a fixed string to Application.OpenURL; Start and Update are
 * empty.
 */
using UnityEngine;

public class BannerAdsRun : MonoBehaviour
{


	void Start ()
	{
		 

	}
	void Update ()
	{
       
	}

	public void  OnClickBanner ()
	{
		Application.OpenURL ("");  
	}
}
