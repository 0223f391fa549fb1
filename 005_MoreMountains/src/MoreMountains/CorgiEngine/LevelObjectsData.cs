/*
 * Serializable record of one level object's saved state: GUID, active flag, position, health and
 * game-state value.
 */
using System;

namespace MoreMountains.CorgiEngine
{
    [Serializable]
    internal class LevelObjectsData
    {
        public string GUID;
        public bool isActive;
        public float xPos;
        public float yPos;
        public int health;
        public int gameState;
    }
}
