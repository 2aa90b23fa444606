/*
 * Registers a panel with a shared escape list and turns a banner on and off in
 * GameManager._interface. When enabled, the panel joins the escape list and the banner is turned
 * on. A panel with escape support turns the banner off only through RemoveEscape, not when it is
 * disabled.
 */
using UnityEngine;

public class EscapeScipt : MonoBehaviour
{
    public GameObject customeEscape;
    public bool escapeSupport = true;
    public bool allClose = true;
    public bool adsSupport = true;

    void OnEnable()
    {
        if (escapeSupport)
        {
            GameManager._interface.escapeList.Add(gameObject);
        }
        if (adsSupport)
        {
            GameManager._interface.NamaBanner(true);
        }

    }
    void OnDisable()
    {
        // The banner is turned off on disable only for panels without escape support; the others
        // rely on RemoveEscape.
        if (adsSupport && !escapeSupport)
        {
            GameManager._interface.NamaBanner(false);
        }
    }

    public void RemoveEscape()
    {
        if (escapeSupport)
        {
            GameManager._interface.escapeList.Remove(gameObject);
        }
        if (adsSupport)
        {
            GameManager._interface.NamaBanner(false);
        }
    }

}
