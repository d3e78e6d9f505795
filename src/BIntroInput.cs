/*
 * Builds the intro's continue action from keyboard bindings and adds joystick bindings for the
 * first connected device if there is one. After a one-second delay, the first continue press is
 * passed on to the intro manager.
 */
using UnityEngine;
using InControl;
using System.Collections;
using UnityEngine.SceneManagement;

public class BIntroInput : MonoBehaviour
{
    private BaseIntroActions playerInput;
    private bool canPressStart = false;

    private IEnumerator Start() {
        playerInput = new BaseIntroActions();
        BaseIntroActions.BindPlayerIntroKeyboardActions(playerInput);
        if (InputManager.Devices.Count > 0) {
            playerInput.Device = InputManager.Devices[0];
            BaseIntroActions.BindPlayerIntroJoystickActions(playerInput);
        }
        
        yield return new WaitForSeconds(1f);
        canPressStart = true;
    }

    private void Update() {
        if (canPressStart && playerInput.Continue.WasPressed) {
            // This is cleared before the call so a press is reported only once.
            canPressStart = false;
            BIntroManager.OnStartPressed();
        }
    }
}
