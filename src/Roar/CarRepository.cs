using UnityEngine;
using System.Collections.Generic;

namespace Roar
{
    [System.Serializable]
    public class CarRep
    {
        public string carName;

        public GameObject prefab;

        public GameObject mprefab;
    }
}

/// <summary>
/// Scene singleton catalogue of car prefabs by name and index.
/// </summary>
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
            // Dictionary.Add throws on a duplicate carName, which stops the rest of the entries
            // from loading.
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
            GameObject prefab = Instantiate(carDict[name].prefab) as GameObject;
            if (null != prefab)
            {
                // The instance is renamed to the catalogue name because CarRecorder saves car.name
                // as the best car.
                prefab.name = carDict[name].carName;
                return prefab.GetComponent<RoarCar>();
            }
        }
        return null;
    }

    public RoarCar spawnCar(int num)
    {
        if (num >= 0 && num < cars.Count)
        {
            GameObject prefab = Instantiate(cars[num].prefab) as GameObject;
            if (null != prefab)
            {
                prefab.name = cars[num].carName;
                return prefab.GetComponent<RoarCar>();
            }
        }
        return null;
    }

    public RtmPlayerSync spawnMCar(string name)
    {
        // Unknown names fall back to the default car; the literal duplicates DefaultCar.
        if (!carDict.ContainsKey(name))
        {
            name = "G6";
        }
        if (carDict.ContainsKey(name))
        {
            GameObject prefab = Instantiate(carDict[name].mprefab) as GameObject;
            if (null != prefab)
            {
                prefab.name = carDict[name].carName;
                return prefab.GetComponent<RtmPlayerSync>();
            }
        }
        return null;
    }

    public bool ContainCar(string name)
    {
        return carDict.ContainsKey(name);
    }
}
