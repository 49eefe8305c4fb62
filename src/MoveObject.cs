/*
 * Moves the object straight to destination: motion starts 3 seconds after Start, speed jumps to
 * 100 units per second 6 seconds later, and the component disables itself on arrival.
 */
using UnityEngine;
using System.Collections;

public class MoveObject : MonoBehaviour {

    private bool CanMove = false;

    public Vector3 destination = new Vector3(0,0,0);
    public float startSpeed = 10f;

    void Start()
    {
        StartCoroutine(StartWithDelay());
    }

    void Update()
    {
        if (CanMove == false)
        {
            return;
        }
        if (gameObject.transform.position == destination)
        {
            this.enabled = false;
        }
        // Speed is in units per second; at 10 with a 0.02-second frame, the step is 0.2 units.
        var step = startSpeed * Time.deltaTime;
        gameObject.transform.position = Vector3.MoveTowards(gameObject.transform.position, destination, step);
    }

    IEnumerator IncreaseSpeed()
    {
        yield return new WaitForSeconds(6);
        startSpeed = 100f;
    }

    IEnumerator StartWithDelay()
    {
        yield return new WaitForSeconds(3);
        StartCoroutine(IncreaseSpeed());
        CanMove = true;
    }
}
