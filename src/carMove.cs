using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class carMove : MonoBehaviour
{
    /*
     * this class manages cars constant movement in
     * the absurdity towne
     */ 
    public float yield_deactivate;  // yield to deactivate object - after a determinate time
    public int maxRndSpeed;         // random speed limit

    private int speed;              // random speed set to manage the cars
    private float move = -1f;       // to manage the cars velocity (negative to move to the left, positive to move to the right)
    private Rigidbody2D body;       // the collider and the cars

    private void OnEnable()
    {
        StartCoroutine("ObjectDeactivate");
        // The int overload excludes maxRndSpeed, so maxRndSpeed 10 gives speeds 4 to 9.
        speed = Random.Range(4, maxRndSpeed);  // cars will have a new speed every time each gameObject is enabled again after being deactivated after "yield_deactivate" sec
    }

    // Use this for initialization
    void Start()
    {
        body = GetComponent<Rigidbody2D>();
    }
        
    void FixedUpdate()
 {
        // Only x is overwritten, so gravity still acts on y; move -1 with speed 6 gives x velocity
        // -6.
        body.velocity = new Vector2(move * speed, body.velocity.y);
    }

    public IEnumerator ObjectDeactivate()
    {
        // Deactivating the object stops this coroutine, so it only waits once; OnEnable starts it
        // again.
        while(true)
        {
            yield return new WaitForSeconds(yield_deactivate);
            gameObject.SetActive(false);
        }
    }
}
