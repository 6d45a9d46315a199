/*
 * Once Show is called, the panel counts down from 10 in one-second steps and hides itself at the
 * end, or at once when InteractionA is pressed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ConfirmControllerPanel : MonoBehaviour {

    [SerializeField]
    private UnityEngine.UI.Text timerText;

    private void Update()
    {
        if(Input.GetButtonDown("InteractionA"))
        {
            StopAllCoroutines();
            gameObject.SetActive(false);
        }
    }

    private IEnumerator TimerCoroutine()
    {
        int timer = 10;

        // The text shows 10 down to 1, and the panel hides when the count would reach 0.
        while (timer > 0)
        {
            timerText.text = timer.ToString();

            yield return new WaitForSeconds(1f);

            timer--;
        }

        gameObject.SetActive(false);
    }

    public void Show()
    {
        gameObject.SetActive(true);

        // Calling Show again restarts the count.
        StopAllCoroutines();
        StartCoroutine(TimerCoroutine());
    }
}
