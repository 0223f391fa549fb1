/*
 * A Chest subclass that adds no members of its own.
 */
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    public class Pumpkin : Chest
    {
        
    }
}
