/*
 * Pulls objects tagged Ball toward this object on the horizontal plane while they are inside its
 * trigger, replacing their velocity on entry and on each stay callback.
 */
using UnityEngine;

public class scr_Staubsauger : MonoBehaviour
{
    Transform tr;
    Vector3 v3_dir;
    void Start()
    {
        tr = transform;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Ball")
        {
            // y is zeroed before normalizing, so the ball's vertical speed is replaced too. A ball
            // offset by (3, 2, 4) from the centre gets velocity (-9, 0, -12).
            v3_dir = (tr.position - other.transform.position);
            v3_dir.y = 0;
            v3_dir = Vector3.Normalize(v3_dir);
            other.GetComponent<Rigidbody>().velocity = v3_dir * 15;
        }
    }

    private void OnTriggerStay(Collider other)
    {

        if (other.tag == "Ball")
        {
            v3_dir = (tr.position - other.transform.position);
            v3_dir.y = 0;
            v3_dir = Vector3.Normalize(v3_dir);
            other.GetComponent<Rigidbody>().velocity = v3_dir * 15;
        }
    }
}
