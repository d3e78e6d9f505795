using UnityEngine;
using InControl;

public class BPlayerInput : MonoBehaviour
{
    private BasePlayerActions playerInput;
    private Rigidbody2D rb;
    private bool paused = false;

    private void Awake()
    {
        rb = GetComponentInChildren<Rigidbody2D>();
        playerInput = new BasePlayerActions();
        BasePlayerActions.BindBasePlayerKeyboardActions(playerInput);
        // As in BIntroInput, the joystick is bound only when a device exists, and then only the
        // first one.
        if (InputManager.Devices.Count > 0)
        {
            playerInput.Device = InputManager.Devices[0];
            BasePlayerActions.BindBasePlayerJoystickActions(playerInput);
        }
    }

    private void Update()
    {
        // Read every frame, since physics steps stop while paused.
        if (playerInput.Pause.WasPressed)
        {
            paused = !paused;
            Time.timeScale = paused ? 0f : 1f;
            BAudioManager.ForceMuteAudio(paused);
        }
    }

    private void FixedUpdate()
    {
        if (BGameManager.CurrentGameState != BGameManager.GameState.Gameplay)
            return;

        rb.AddForce(playerInput.Movement.Value * DesignValues.PlayerFeel.RocketBaseForceAdd);
    }

    private void LateUpdate()
    {
        // Capped after the physics steps, as BBaseObject caps its speed.
        rb.velocity = Vector2.ClampMagnitude(rb.velocity, DesignValues.PlayerFeel.DadMaxVelocity);
    }
}
