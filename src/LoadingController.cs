/*
 * Fades a loading overlay in and out by tweening its CanvasGroup alpha with TweenAlpha.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LoadingController : MonoBehaviour
{
    [SerializeField] public Text Content;


    IEnumerator HideLoading()
    {
        yield return new WaitForSeconds(0.4f);
        TweenAlpha twA = TweenAlpha.Begin(this.gameObject, 0.4f, 0);
        twA.onFinished.Clear();
    }
    public void ShowLoading(bool show)
    {
        if (show)
        {
            // Stops a pending HideLoading so that a quick show right after a hide is not faded
            // out.
            StopAllCoroutines();

            this.GetComponent<CanvasGroup>().alpha = 0;
            TweenAlpha twA = TweenAlpha.Begin(this.gameObject, 0.1f, 1);
            twA.onFinished.Clear();
        }
        else
        {
            // Coroutines can't start on an inactive object, so hiding is skipped when the overlay
            // is already off.
            if (this.gameObject.activeSelf)
            {
                StartCoroutine(HideLoading());
            }

        }

    }

}
