/*
 * An Obstacle whose Break override only calls the base Obstacle behaviour.
 */
using UnityEngine;

public class TikiHut : Obstacle
{
    protected override void Break()
    {
        base.Break();
    }
}
