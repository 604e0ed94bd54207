/*
 * Declares a PlayerKiller subtype that adds no members of its own.
 */
using UnityEngine;

public class Saw : PlayerKiller
{
}
