/*
 * Drives a Rigidbody2D through a list of waypoints using its ConstantForce2D. Travel waits until
 * the trigger callbacks read a nonzero drag from a "Fluid" layer BuoyancyEffector2D. It then
 * pushes along +x with Force until the body reaches the terminal speed for that drag. Next it aims
 * the force along each segment for that segment's travel time at the current speed, and finally
 * raises OnDestinationReached.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

[RequireComponent(typeof(ConstantForce2D), typeof(Rigidbody2D))]
public class TravelToDestinations : MonoBehaviour
{
    public float Force;

    public List<Vector3> points;

    public UnityEvent OnDestinationReached;

    private ConstantForce2D constantForce2D;
    private Rigidbody2D rigidbody;
    private float drag;
    // Use this for initialization
    void Start()
    {
        rigidbody = transform.GetComponent<Rigidbody2D>();
        constantForce2D = transform.GetComponent<ConstantForce2D>();

        StartCoroutine(Travel());
    }

    IEnumerator Travel()
    {
        // drag starts at 0 and only the trigger callbacks change it, so travel stays idle until
        // the body is in fluid with nonzero drag.
        while (drag == 0)
        {
            yield return null;
        }
        constantForce2D.force = new Vector2(Force, 0);
        // Acceleration is |Force| over mass, so Force 10, mass 1, fixedDeltaTime 0.02 and drag 2
        // give 0.2 times (1/0.04 minus 1), a terminal speed of 4.8.
        float maxVelocity = GetFinalVelocityFromAcceleration(Mathf.Abs(Force) / rigidbody.mass, drag);

        while (rigidbody.velocity.magnitude < maxVelocity)
        {
            yield return null;
        }

        // Only the force direction changes per segment while its size stays |Force|, and points is
        // walked in pairs, so fewer than two points go straight to the event.
        for (int i = 0; i + 1 < points.Count; i++)
        {
            float distance = Vector3.Distance(points[i], points[i + 1]);

            Vector3 direction = points[i + 1] - points[i];
            direction.Normalize();
            direction *= Mathf.Abs(Force);

            constantForce2D.force = direction;

            // The time per segment assumes the speed sampled now holds, so 6 units at 3 per second
            // waits 2 seconds.
            yield return new WaitForSeconds(distance / rigidbody.velocity.magnitude);
        }
        OnDestinationReached.Invoke();
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Fluid"))
        {
            drag = other.gameObject.GetComponent<BuoyancyEffector2D>().linearDrag;
        }
    }

    void OnTriggerStay2D(Collider2D other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Fluid"))
        {
            drag = other.gameObject.GetComponent<BuoyancyEffector2D>().linearDrag;
        }
    }

    float GetFinalVelocity(float aVelocityChange, float aDrag)
    {
        // Returns the speed at which each step's gain aVelocityChange balances a loss of aDrag
        // times the step; that product is clamped to 0..1, and a value of 1 gives zero.
        return aVelocityChange * ((1 / Mathf.Clamp01(aDrag * Time.fixedDeltaTime)) - 1);
    }

    float GetFinalVelocityFromAcceleration(float aAcceleration, float aDrag)
    {
        return GetFinalVelocity(aAcceleration * Time.fixedDeltaTime, aDrag);
    }
}
