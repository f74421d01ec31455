using UnityEngine;

namespace Roar
{
    /// <summary>
    /// Shares traffic hits between the players of a multiplayer race as "hit;num" room messages.
    /// </summary>
    public static class TrafficSync
    {
        public static void hitCar(int num)
        {
            if (null != GooglePlayManager.Instance)
            {
                GooglePlayManager.Instance.SendMessageToAll("hit;" + num);
            }
        }

        /// <summary>
        /// A hit from the other player removes this client's traffic car with that number.
        /// </summary>
        public static void OnMessage(string message)
        {
            string[] fields = message.Split(';');
            int num;
            if (fields.Length != 2 || fields[0] != "hit" || !int.TryParse(fields[1], out num))
            {
                return;
            }
            foreach (CarAI car in Object.FindObjectsOfType<CarAI>())
            {
                if (car.getNumber() == num)
                {
                    car.gameObject.SetActive(false);
                }
            }
        }
    }
}
