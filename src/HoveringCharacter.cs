/*
 * Makes a Character bob up and down on a sine wave around its start position while the game is not
 * paused, and freezes it where it is once it dies.
 */
using UnityEngine;

public class HoveringCharacter : Character
{
    private float hoverParam;
    private Vector3 basePos;
    public float hoverSpeed = 1.0f;
    public float hoverMagnitude = 1.0f;
    private bool hovering = true;

    protected override void Start()
    {
        base.Start();
        this.hoverParam = 0.0f;
        // Unlike Hero, the hover is centred on the start position, so it moves one magnitude above
        // and below it.
        this.basePos = base.transform.localPosition;
    }

    protected override void Update()
    {
        // This returns before base.Update, so a pause also skips the base character's own update.
        if (GameData.gameState == GameState.PAUSED)
        {
            return;
        }
        base.Update();
        if (this.hovering)
        {
            // Speed scales the phase itself, so wrapping at 2π keeps the sine smooth for any
            // hoverSpeed.
            this.hoverParam += Time.deltaTime * this.hoverSpeed;
            this.hoverParam %= Mathf.PI * 2f;
            base.transform.localPosition = this.basePos + Vector3.up * this.hoverMagnitude * Mathf.Sin(this.hoverParam);
        }
    }

    public override void Die(DeathState deathType)
    {
        base.Die(deathType);
        // Turning hovering off leaves the character at whatever height it had when it died.
        this.hovering = false;
        this.hoverParam = 0f;
    }
}
