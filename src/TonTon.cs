/*
 * A Herder type that declares no members of its own.
 */
using UnityEngine;

public class TonTon : Herder
{
}
