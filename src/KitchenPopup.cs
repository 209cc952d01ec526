/*
 * Plays a popup's appear and disappear animations, disabling its EventTrigger while either one
 * runs. DisappearCoroutine ends by deactivating the object, and callers yield on it so they act
 * only once the popup is gone.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

public class KitchenPopup : MonoBehaviour
{
    EventTrigger trigger;

    void Awake()
    {
        trigger = gameObject.GetComponent<EventTrigger>();
    }

    public void Appear()
    {
        gameObject.SetActive(true);
        StartCoroutine(AppearCoroutine());
    }

    public void Disappear()
    {
        // The object must be active for StartCoroutine to run, even when it is about to hide.
        gameObject.SetActive(true);
        StartCoroutine(DisappearCoroutine());
    }

    public IEnumerator AppearCoroutine()
    {
        if (trigger != null)
        {
            trigger.enabled = false;
        }
        GetComponent<Animation>().Play("KitchenPopupAppear");
        while (GetComponent<Animation>().isPlaying)
        {
            yield return new WaitForEndOfFrame();
        }

        if (trigger != null)
        {
            trigger.enabled = true;
        }
    }

    public IEnumerator DisappearCoroutine()
    {
        if (trigger != null)
        {
            trigger.enabled = false;
        }

        GetComponent<Animation>().Play("KitchenPopupDisappear");
        while (GetComponent<Animation>().isPlaying)
        {
            yield return new WaitForEndOfFrame();
        }

        if (trigger != null)
        {
            trigger.enabled = true;
        }

        gameObject.SetActive(false);
    }
}
