/*
 * Builds object pools at start and hands out reusable GameObjects on request. Awake publishes this
 * instance in the static current field, which the spawning and projectile scripts use. Start then
 * fills each list with its source objects and disabled copies. Each newX method scans its list
 * from index 0 and returns the first entry that is not active in the hierarchy, or null when all
 * entries are active. Callers activate the returned object, and the objects deactivate themselves
 * when done, which puts them back in the pool.
 */
using System.Collections.Generic;
using UnityEngine;


public class spawnPlace : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it is only valid once this object has been enabled, and a later spawnPlace
    /// instance would replace it.
    /// </summary>
    public static spawnPlace current;

    /// <summary>
    /// Each list holds its source objects first, followed by the copies made in Start.
    /// </summary>
    public List<GameObject> cityList = new List<GameObject>();

    public List<GameObject> carTopList = new List<GameObject>();
    public List<GameObject> carBottomList = new List<GameObject>();

    public List<GameObject> peopleList = new List<GameObject>();
    public List<GameObject> ammoList = new List<GameObject>();
    public List<GameObject> ammoSpecialList = new List<GameObject>();
    public List<GameObject> smileyFaceList = new List<GameObject>();
    public List<GameObject> angryFaceList = new List<GameObject>();

    public List<GameObject> plusScoreList = new List<GameObject>();
    public List<GameObject> minusScoreList = new List<GameObject>();

    public List<GameObject> airObstacleList = new List<GameObject>();

    public GameObject city;

    public GameObject car_1_top;
    public GameObject car_2_top;
    public GameObject car_3_top;
    public GameObject car_4_top;
    public GameObject car_5_top;

    public GameObject car_1_bottom;
    public GameObject car_2_bottom;
    public GameObject car_3_bottom;
    public GameObject car_4_bottom;
    public GameObject car_5_bottom;

    public GameObject person_1;
    public GameObject person_2;
    public GameObject person_3;
    public GameObject person_4;
    public GameObject person_5;

    public GameObject ammo;
    public GameObject ammoSpecial;

    public GameObject smiley_face;
    public GameObject angry_face;

    public GameObject plus_score;
    public GameObject minus_score;

    public GameObject air_obstacle_ballon;
    public GameObject air_obstacle_kite;
    public GameObject air_obstacle_bird;

    void Awake()
    {
        current = this;
    }

    void Start()
    {
        cityList.Add(city);

        carTopList.Add(car_1_top);
        carTopList.Add(car_2_top);
        carTopList.Add(car_3_top);
        carTopList.Add(car_4_top);
        carTopList.Add(car_5_top);

        carBottomList.Add(car_1_bottom);
        carBottomList.Add(car_2_bottom);
        carBottomList.Add(car_3_bottom);
        carBottomList.Add(car_4_bottom);
        carBottomList.Add(car_5_bottom);

        peopleList.Add(person_1);
        peopleList.Add(person_2);
        peopleList.Add(person_3);
        peopleList.Add(person_4);
        peopleList.Add(person_5);

        ammoList.Add(ammo);

        ammoSpecialList.Add(ammoSpecial);

        smileyFaceList.Add(smiley_face);
        angryFaceList.Add(angry_face);

        airObstacleList.Add(air_obstacle_ballon);
        airObstacleList.Add(air_obstacle_kite);
        airObstacleList.Add(air_obstacle_bird);

        // The list grows inside the loop, so the second pass clones the copy made by the first;
        // the city list ends with 3 entries, the source and two copies.
        for(int i =0; i < 2; i++) {
            GameObject obj = Instantiate(cityList[i]);
            obj.SetActive(false);
            cityList.Add(obj);
        }

        // Clones entries 0 through 4, which are the five source cars, leaving 10 entries; the
        // bottom car and people pools below are built the same way.
        for (int i = 0; i < 5; i++)
        {
            GameObject obj = Instantiate(carTopList[i]);
            obj.SetActive(false);
            carTopList.Add(obj);
        }

        for (int i = 0; i < 5; i++)
        {
            GameObject obj = Instantiate(carBottomList[i]);
            obj.SetActive(false);
            carBottomList.Add(obj);
        }

        for (int i = 0; i <5; i++)
        {
            GameObject obj = Instantiate(peopleList[i]);
            obj.SetActive(false);
            peopleList.Add(obj);
        }

        // Ammo clones the ammo field directly, so 1 source plus 3 copies gives 4 entries. The
        // special ammo list gets no copies and holds only ammoSpecial.
        for (int i = 0; i < 3; i++)
        {
            GameObject obj = Instantiate(ammo);
            obj.SetActive(false);
            ammoList.Add(obj);
        }

        // The smiley and angry lists hold their source plus 5 copies, while the plus and minus
        // score lists below hold only their 5 copies.
        for (int i = 0; i < 5; i++)
        {
            GameObject obj = Instantiate(smiley_face);
            obj.SetActive(false);
            smileyFaceList.Add(obj);
        }

        for (int i = 0; i < 5; i++)
        {
            GameObject obj = Instantiate(angry_face);
            obj.SetActive(false);
            angryFaceList.Add(obj);
        }

        for (int i = 0; i < 5; i++)
        {
            GameObject obj = Instantiate(plus_score);
            obj.SetActive(false);
            plusScoreList.Add(obj);
        }

        for (int i = 0; i < 5; i++)
        {
            GameObject obj = Instantiate(minus_score);
            obj.SetActive(false);
            minusScoreList.Add(obj);
        }

        // The three source obstacles each get one disabled copy, giving 6 entries.
        for (int i = 0; i < 3; i++)
        {
            GameObject obj = Instantiate(airObstacleList[i]);
            obj.SetActive(false);
            airObstacleList.Add(obj);
        }

    }

    /// <summary>
    /// Returns the first inactive entry, so lower indexes are reused first; when all three city
    /// entries are active it returns null.
    /// </summary>
    public GameObject newCity()
    {
        for (int i = 0; i < cityList.Count; i++)
        {
            if (!cityList[i].activeInHierarchy)
            {
                return cityList[i];
            }
        }
        return null;
    }

    public GameObject newCarTop()
    {
        for (int i = 0; i < carTopList.Count; i++)
        {
            if (!carTopList[i].activeInHierarchy)
            {
                return carTopList[i];
            }
        }
        return null;
    }

    public GameObject newCarBottom()
    {
        for (int i = 0; i < carBottomList.Count; i++)
        {
            if (!carBottomList[i].activeInHierarchy)
            {
                return carBottomList[i];
            }
        }
        return null;
    }

    public GameObject newPerson()
    {
        for (int i = 0; i < peopleList.Count; i++)
        {
            if (!peopleList[i].activeInHierarchy)
            {
                return peopleList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Once all four ammo entries are active, this returns null.
    /// </summary>
    public GameObject newAmmo()
    {
        for (int i = 0; i < ammoList.Count; i++)
        {
            if (!ammoList[i].activeInHierarchy)
            {
                return ammoList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// The special list has a single entry, so a second special shot gets an object only after the
    /// first has deactivated.
    /// </summary>
    public GameObject newAmmoSpecial()
    {
        for (int i = 0; i < ammoSpecialList.Count; i++)
        {
            if (!ammoSpecialList[i].activeInHierarchy)
            {
                return ammoSpecialList[i];
            }
        }
        return null;
    }

    public GameObject newSmileyFace()
    {
        for (int i = 0; i < smileyFaceList.Count; i++)
        {
            if (!smileyFaceList[i].activeInHierarchy)
            {
                return smileyFaceList[i];
            }
        }
        return null;
    }

    public GameObject newAngryFace()
    {
        for (int i = 0; i < angryFaceList.Count; i++)
        {
            if (!angryFaceList[i].activeInHierarchy)
            {
                return angryFaceList[i];
            }
        }
        return null;
    }

    public GameObject newPlusScore()
    {
        for(int i = 0; i < plusScoreList.Count; i++)
        {
            if (!plusScoreList[i].activeInHierarchy)
            {
                return plusScoreList[i];
            }
        }
        return null;
    }
    public GameObject newMinusScore()
    {
        for (int i = 0; i < minusScoreList.Count; i++)
        {
            if (!minusScoreList[i].activeInHierarchy)
            {
                return minusScoreList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Because the scan stops at the first inactive entry, the obstacle type handed out depends on
    /// list order: while the balloon source is inactive, it is returned ahead of the kite and the
    /// bird.
    /// </summary>
    public GameObject newAirObstacle()
    {
        for (int i = 0; i < airObstacleList.Count; i++)
        {
            if (!airObstacleList[i].activeInHierarchy)
            {
                return airObstacleList[i];
            }
        }
        return null;
    }

}
