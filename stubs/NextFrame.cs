// Shared by the SDK stand-ins (ads, billing): answers a call on a later frame, as the real SDKs
// answer through their callbacks, from a hidden object that lives for the whole run.
using System;
using System.Collections;
using UnityEngine;

internal class NextFrame : MonoBehaviour
{
    private static NextFrame runner;

    public static void Later(Action action)
    {
        if (runner == null)
        {
            var go = new GameObject("SdkRunner");
            UnityEngine.Object.DontDestroyOnLoad(go);
            runner = go.AddComponent<NextFrame>();
        }
        runner.StartCoroutine(Run(action));
    }

    private static IEnumerator Run(Action action)
    {
        yield return null;
        action();
    }
}
