/*
 * Fades the screen in over one second, then shows a notice overlay whenever A is pressed.
 */
using UnityEngine;

public class BExampleUI : MonoBehaviour
{
    private void Start()
    {
        BScreenFade.StartFadeToClear(1f);
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.A))
        {
            BGenericConfirmOverlay.SpawnNoticeOverlay("Are you sure", "This is a body, you slut");
        }
    }
}
