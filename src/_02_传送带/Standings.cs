using UnityEngine;

namespace _02_传送带
{
    /// <summary>
    /// Standings of a multiplayer race.
    /// </summary>
    public static class Standings
    {
        /// <summary>
        /// The player's place among the player's car and the remote cars by position along +z, as
        /// "place/count".
        /// </summary>
        public static string GetRank()
        {
            float z = GameManager.instance.playerCar.transform.position.z;
            int place = 1;
            int count = 1;
            foreach (RtmPlayerSync other in Object.FindObjectsOfType<RtmPlayerSync>())
            {
                count++;
                if (other.transform.position.z > z)
                {
                    place++;
                }
            }
            return place + "/" + count;
        }
    }
}
