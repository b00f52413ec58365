// The arena scene: the world map, its players and interface, and the battle's parts.
using UnityEngine;

public static partial class Scenes
{
    static void Arena()
    {
    }
}
