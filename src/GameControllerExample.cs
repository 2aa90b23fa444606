/*
 * Sets up the screen once per app run and schedules local notifications. Awake lowers the screen
 * resolution and stores the instance in a static field. Start keeps the object across scene loads
 * and reschedules a reminder with id 2, so each launch replaces the previous one.
 * SendLocalNotification schedules a message with id 1 for a given time.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GameControllerExample : MonoBehaviour
{
	public static GameControllerExample _notification;
	/// <summary>
	/// The flag is static, so the resolution is set only once per app run even when the scene is
	/// loaded again.
	/// </summary>
	static bool runOnceOnStartup;
	private bool get_request;
	private static List<Dictionary<string, string>> addNotification;

	private static string extraMessage = null;

	void Awake()
	{
		StartupGame();
		_notification = this;
	}
    void Start()
    {
        DontDestroyOnLoad(gameObject);
        try
        {
            string str = "🔍 چند روزه نیستی، بریم تو بازی؟";
            // Random.Range with int bounds never returns 1000, so each message has a 500 in 1000
            // chance.
            if (UnityEngine.Random.Range(0, 1000) >= 500)
            {
                str = "🎁 چند روزه نیستی، بریم جایزه امروز رو بگیریم؟";
            }
            // Cancelling id 2 before sending it again means the pending reminder is pushed back on
            // every start.
            LocalNotification.CancelNotification(2);
            LocalNotification.SendNotification(
                id: 2,
                delay: 259200000 * 2,
                title: null,
                message: str,
                fillColor: new Color32(255, 68, 68, 255),
                sound: true,
                vibrate: false,
                lights: true,
                bigIcon: null,
                smallIcon: "noti_a",
                soundName: "default"
            );
        }
        catch
        {

        }
    }


	public void StartupGame()
	{
		if (runOnceOnStartup) return;

		int _w, _h;

		_w = Screen.width;
		_h = Screen.height;

		// The loop tries scales 1.0, 1.1 and so on up to 2.9, and takes the first one that brings
		// the height to 1280 or below. For 1080x2340, 1.8 gives a height of 1300, and 1.9 gives
		// 568x1231. Heights above about 3712 keep their own size.
		for (int i = 0; i < 20; i++)
		{
			float targetScale = 1 + i * 0.1f;
			if (_h / targetScale <= 1280)
			{
				_w = (int)(_w / targetScale);
				_h = (int)(_h / targetScale);
				break;
			}

		}


		// The resolution is applied in full screen with a refresh rate of 50.
		Screen.SetResolution(_w, _h, true, 50);

		runOnceOnStartup = true;
	}

	static void SetMessage(string str)
	{
	}

    public void SendLocalNotification(string text, DateTime sentAfter, string small_icon = "noti_a", string sound_name = "default")
    {
        try
        {
            LocalNotification.SendNotification(
                id: 1,
                delay: (long) (sentAfter - DateTime.Now).TotalMilliseconds,
                title: null,
                message: text,
                fillColor: new Color32(255, 68, 68, 255),
                sound: true,
                vibrate: false,
                lights: true,
                bigIcon: null,
                smallIcon: small_icon,
                soundName: sound_name
            );
        }
        catch
        {

        }
    }

}
