/*
 * Drives a computer-controlled car with physics. Each frame, three forward raycasts spread across
 * its collider look 10 units ahead. A hit makes Swerve turn the car toward the ray picked as best
 * while drag builds up. With no hit, speed is nudged toward DefaultVelocity and drag returns to
 * its starting value. Any collision with an object not tagged Environment ends the steering and
 * throws the car with an explosion force.
 */
using UnityEngine;

public class Car : MonoBehaviour
{
    BoxCollider col;
    Rigidbody rb;
    int dirPref;
    float defaultDrag;
    const string carTag = "car";
    bool didBrake = false;
    bool didSwerve = false;
    int swerveCount = 0;
    /// <summary>
    /// Holds 0 for left or 1 for right and starts at 0, so a middle-ray swerve before any side
    /// swerve turns left.
    /// </summary>
    int lastDirection = 0;

    public float DefaultVelocity = 8;
    bool isAlive = true;

    private enum BestDirectionEnum
    {
        left,
        right,
        forward
    }

    // Use this for initialization
    void Start()
    {
        col = GetComponent<BoxCollider>();
        rb = GetComponent<Rigidbody>();
        // Random.Range with ints excludes the upper bound, so this gives 0 or 1, and 0 is then
        // mapped to -1.
        dirPref = Random.Range(0, 2);
        dirPref = dirPref == 0 ? -1 : dirPref;

        defaultDrag = rb.drag;

        Debug.Log(transform.forward);

        // The initial push changes velocity by 10 along the car's own forward axis, whatever its
        // mass.
        rb.AddRelativeForce(Vector3.forward * 10, ForceMode.VelocityChange);
    }

    // Update is called once per frame
    void Update()
    {
        if (!isAlive)
            return;

        didBrake = false;
        didSwerve = false;

        // A ray that misses leaves its entry at default, with no collider and distance 0, which the
        // best-ray choice below reads as a clear ray.
        RaycastHit[] hits = new RaycastHit[3];

        Debug.DrawRay(transform.position, transform.TransformDirection(Vector3.forward + Vector3.right * 0.25f) * 10, Color.green);
        Debug.DrawRay(transform.position, transform.TransformDirection(Vector3.forward - Vector3.right * 0.25f) * 10, Color.green);

        //for the outward two raycasts
        RaycastHit hitR;
        RaycastHit hitL;

        Physics.Raycast(transform.position, transform.TransformDirection(Vector3.forward + Vector3.right * 0.25f), out hitL, 10);
        Physics.Raycast(transform.position, transform.TransformDirection(Vector3.forward - Vector3.right * 0.25f), out hitR, 10);


        // Ray origins sit on the car's left edge, centre and right edge for i = 0, 1, 2, along its
        // own right axis. Each miss nudges speed by 0.5 toward DefaultVelocity, so there can be up
        // to three nudges a frame.
        for (int i = 0; i < 3; i++)
        {
            //magnitude of the forward ray
            Vector3 forward = transform.TransformDirection(Vector3.forward) * 10;
            //start position of the raycast
            Vector3 raycastStart = transform.TransformPoint(Vector3.right * col.size.x * (i - 1) / 2);

            //draw raycasts for left and right rays
            if (i == 0)
                Debug.DrawRay(raycastStart, forward, Color.red);
            else
                Debug.DrawRay(raycastStart, forward, Color.green);

            if (Physics.Raycast(raycastStart, forward, out hits[i], 10))
            {
                didSwerve = true;
            }
            else
            {
                if (rb.velocity.magnitude > DefaultVelocity)
                    rb.AddForce(-transform.forward * 0.5f, ForceMode.VelocityChange);
                else
                    rb.AddForce(transform.forward * 0.5f, ForceMode.VelocityChange);
            }
        }

        if (didSwerve)
        {
            int best = 0;

            for (int i = 1; i < 3; ++i)
            {
                // The ray with the most room wins; a ray that hits nothing (distance 0) sees its
                // full 10 units, and on a tie the right ray wins. For example, distances 3, 0, 0
                // give best 2, and 0, 5, 2 give best 0.
                float room = hits[i].collider == null ? 10 : hits[i].distance;
                float bestRoom = hits[best].collider == null ? 10 : hits[best].distance;
                if (room > bestRoom || (room == bestRoom && i == 2))
                    best = i;
            }

            Swerve(best);
            // Counts consecutive swerving frames and drops back to 0 on the first clear frame.
            swerveCount++;
        }
        else
        {
            swerveCount = 0;
        }

        if (!didBrake && !didSwerve)
        {
            rb.drag = defaultDrag;
        }
    }

    void Brake()
    {
        didBrake = true;

        Debug.Log("Brake");

        if (rb.drag < 1000)
            rb.drag += 0.01f;
    }

    void Swerve(int numCast)
    {
        Debug.Log(numCast);
        didSwerve = true;

        // Drag grows by 0.01 each swerving frame while below 1, and Update restores defaultDrag
        // once no ray hits.
        if (rb.drag < 1)
            rb.drag += 0.01f;

        Debug.Log(numCast);

        // Ray 0 turns left and ray 2 turns right, while ray 1 repeats the last side, in steps of
        // about 4 degrees a frame.
        if (numCast == (int)BestDirectionEnum.left)
        {
            lastDirection = (int)BestDirectionEnum.left;
            transform.Rotate(Vector3.Cross(transform.forward, -transform.right) * 4);
        }
        else if (numCast == 2)
        {
            lastDirection = (int)BestDirectionEnum.right;
            transform.Rotate(Vector3.Cross(transform.forward, transform.right) * 4);
        }
        else if (lastDirection == (int)BestDirectionEnum.left)
            transform.Rotate(Vector3.Cross(transform.forward, -transform.right) * 4);
        else
            transform.Rotate(Vector3.Cross(transform.forward, transform.right) * 4);

        // Keeps the current speed but points it along the new heading, so the car doesn't slide
        // the old way.
        rb.velocity = transform.forward * rb.velocity.magnitude;
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == "Environment" || rb == null)
        {
            return;
        }

        // Stops Update's steering, and nothing here sets it back to true.
        isAlive = false;
        rb.angularDrag *= 5;

        if (rb == null) return;
        // Loop over all the contact points in the collision.
        foreach (ContactPoint contact in collision.contacts)
        {
            // Force scales with impact speed, so a relative speed of 4 gives 60 per contact point,
            // with radius 2.
            rb.AddExplosionForce(collision.relativeVelocity.magnitude * 15, contact.point, 2);
        }
    }
}
