/*
 * Runs four endless spawn loops started in Start: top cars, bottom cars, people and air obstacles.
 * Each loop takes the first inactive object from the matching spawnPlace.current pool, places it
 * at its spawn point, activates it and waits a random delay before the next one. The x and the y
 * of each spawn position come from two separate Transforms.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class spawnController : MonoBehaviour
{
    public spawnPlace spawnPlace; // from spawnPlace script
    
    public float yield_carTop_random_max;
    public float yield_carBottom_random_max;
    public float yield_person_random_max;
    public float yield_air_obstacle_random_max;

    public Transform spawn_point_cars_top_x;
    public Transform spawn_point_cars_bottom_x;
    public Transform spawn_point_person_x;

    public Transform spawn_point_cars_top_y;
    public Transform spawn_point_cars_bottom_y;
    public Transform spawn_point_person_y;

    public Transform spawn_point_air_obstacle_x_1;
    public Transform spawn_point_air_obstacle_x_2;

    public Transform spawn_point_air_obstacle_y_1;
    public Transform spawn_point_air_obstacle_y_2;

    IEnumerator carTopCoroutine;
    IEnumerator carBottomCoroutine;
    IEnumerator personCoroutine;
    IEnumerator airObstacleCoroutine;

    void Start()
    {
        spawnPlace = spawnPlace.GetComponent<spawnPlace>();

        StartCoroutine("EnumeratorCarTop");
        StartCoroutine("EnumeratorCarBottom");
        StartCoroutine("EnumeratorPerson");
        StartCoroutine("EnumeratorAirObstacle");
    }

    public IEnumerator EnumeratorCarTop()
    {
        while(true){
            // The max is a float, so the float overload is used and the delay falls anywhere from
            // 1 to yield_carTop_random_max seconds, inclusive; a max of 4 gives waits between 1
            // and 4.
            float yield_cars_top = Random.Range(1, yield_carTop_random_max);
            GameObject vehicle = spawnPlace.current.newCarTop();
            vehicle.transform.position = new Vector2(spawn_point_cars_top_x.transform.position.x, spawn_point_cars_top_y.transform.position.y);
            vehicle.gameObject.SetActive(true);
            yield return new WaitForSeconds(yield_cars_top);
        }
    }

    IEnumerator EnumeratorCarBottom()
    {
        while (true)
        {
            float yield_carBottom = Random.Range(1, yield_carBottom_random_max);
            GameObject vehicle = spawnPlace.current.newCarBottom();
            vehicle.transform.position = new Vector2(spawn_point_cars_bottom_x.transform.position.x, spawn_point_cars_bottom_y.transform.position.y);
            vehicle.gameObject.SetActive(true);
            yield return new WaitForSeconds(yield_carBottom);
        }
    }

    IEnumerator EnumeratorPerson()
    {
        while (true)
        {
            float yield_person = Random.Range(1, yield_person_random_max);
            GameObject person = spawnPlace.current.newPerson();
            person.transform.position = new Vector2(spawn_point_person_x.transform.position.x, spawn_point_person_y.transform.position.y);
            person.gameObject.SetActive(true);
            yield return new WaitForSeconds(yield_person);
        }
    }

    IEnumerator EnumeratorAirObstacle()
    {
        while (true)
        {
            // Air obstacles wait at least 12 seconds between waves.
            float yield_air_obstacle = Random.Range(12, yield_air_obstacle_random_max);
            // The int overload excludes the maximum, so this gives 1, 2 or 3.
            int positionObstacle_x = Random.Range(1, 4);
            Debug.Log(positionObstacle_x);
            // Two obstacles are taken per wave. The first is activated before the second lookup,
            // so the second call returns a different pooled object.
            GameObject airObstacle_1 = spawnPlace.current.newAirObstacle();
            airObstacle_1.gameObject.SetActive(true);
            GameObject airObstacle_2 = spawnPlace.current.newAirObstacle();
            airObstacle_2.gameObject.SetActive(true);
            // Positions are set after activation, within the same frame in which both obstacles
            // are enabled.
            airObstacle_1.transform.position = new Vector2(spawn_point_air_obstacle_x_1.transform.position.x, spawn_point_air_obstacle_y_1.transform.position.y);
            airObstacle_2.transform.position = new Vector2(spawn_point_air_obstacle_x_2.transform.position.x, spawn_point_air_obstacle_y_2.transform.position.y);
            yield return new WaitForSeconds(yield_air_obstacle);
        }
    }
}
