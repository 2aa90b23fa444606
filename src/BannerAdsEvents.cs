/*
 * Component whose Start and Update hooks are both empty, so it has no behaviour.
 */
using UnityEngine;

public class BannerAdsEvents : MonoBehaviour
{

	void Start ()
	{

	}

	void Update ()
	{

	}
}
