/*
 * Moves a score popup up and to the left at velocity_speed units per second on each axis, then
 * deactivates it after yield_deactivate seconds so its pool can reuse it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class propScoreControler : MonoBehaviour
{
    public float yield_deactivate;
    public float velocity_speed;

    void OnEnable()
    {
        StartCoroutine("CoroutineDeactivate");
    }

    void Update()
    {
        transform.position = new Vector2(transform.position.x - (velocity_speed * Time.deltaTime), transform.position.y + (velocity_speed * Time.deltaTime));
    }

    IEnumerator CoroutineDeactivate()
    {
        yield return new WaitForSeconds(yield_deactivate);
        gameObject.SetActive(false);
    }
}
