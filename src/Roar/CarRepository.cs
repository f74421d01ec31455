/*
 * Maps car names to prefabs. Awake registers the instance statically and indexes the serialized
 * cars list by carName. The spawn methods instantiate a single-player prefab by name or index, or
 * a multiplayer prefab by name with a fallback to DefaultCar. Spawned objects are renamed to
 * carName, and the requested component is returned, or null if a lookup fails.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Roar
{
    [System.Serializable]
    public class CarRep
    {
        public string carName;

        public GameObject prefab;

        /// <summary>
        /// The multiplayer variant; spawnMCar returns its RtmPlayerSync component.
        /// </summary>
        public GameObject mprefab;
    }
}

public class CarRepository : MonoBehaviour
{
    public const string DefaultCar = "G6";

    public List<Roar.CarRep> cars;

    private Dictionary<string, Roar.CarRep> carDict;

    private static CarRepository instance;

    private static void setInstance(CarRepository ins)
    {
        instance = ins;
    }

    public static CarRepository getInstance()
    {
        return instance;
    }

    private void Awake()
    {
        setInstance(this);
        carDict = new Dictionary<string, Roar.CarRep>();
        foreach (Roar.CarRep rep in cars)
        {
            // Dictionary.Add throws on a duplicate or null carName, which aborts the rest of
            // Awake.
            carDict.Add(rep.carName, rep);
        }
    }

    // Use this for initialization
    private void Start()
    {
    
    }

    public RoarCar spawnCar(string name)
    {
        if (carDict.ContainsKey(name))
        {
            GameObject car = Instantiate(carDict[name].prefab);
            if (null != car)
            {
                // Renaming drops Unity's "(Clone)" suffix; CarRecorder later saves this name as
                // the best car.
                car.name = carDict[name].carName;
                return car.GetComponent<RoarCar>();
            }
        }
        return null;
    }

    /// <summary>
    /// The index path reads the list directly, so it follows list order and ignores the dictionary.
    /// </summary>
    public RoarCar spawnCar(int num)
    {
        if (num >= 0 && num < cars.Count)
        {
            GameObject car = Instantiate(cars[num].prefab);
            if (null != car)
            {
                car.name = cars[num].carName;
                return car.GetComponent<RoarCar>();
            }
        }
        return null;
    }

    public RtmPlayerSync spawnMCar(string name)
    {
        // Unknown names fall back to the default car.
        if (!carDict.ContainsKey(name))
        {
            name = DefaultCar;
        }
        // Still needed: if DefaultCar itself is not registered, this returns null.
        if (carDict.ContainsKey(name))
        {
            GameObject car = Instantiate(carDict[name].mprefab);
            if (null != car)
            {
                car.name = carDict[name].carName;
                return car.GetComponent<RtmPlayerSync>();
            }
        }
        return null;
    }

    public bool ContainCar(string name)
    {
        return carDict.ContainsKey(name);
    }
}
