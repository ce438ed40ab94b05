/*
 * Moves the object back and forth along x between two points moveDist apart, centred on its start
 * position. Anything entering its trigger that is not tagged Player is deactivated, and ps plays
 * at that spot.
 */
using UnityEngine;

public class scr_wall : MonoBehaviour
{
    public float radius = 30;
    Transform tr;
    Vector3 v3_right, v3_left;
    bool bl_hin;
    public float speed = 2.5f;
    public float moveDist = 5f;
    public float stärke = 1f;
    public ParticleSystem ps;

    // Start is called before the first frame update
    void Start()
    {
        tr = transform;
        v3_right = tr.position;
        v3_left = v3_right;
        // With a start x of 10 and moveDist 5, the ends are 7.5 and 12.5.
        v3_left.x -= moveDist / 2;
        v3_right.x += moveDist / 2;
    }

    // Update is called once per frame
    void Update()
    {
        // Lerp by speed*deltaTime eases toward the end without reaching it, so the direction flips
        // within 0.25 of the target. bl_hin starts false, so the first move is to the left.
        if (bl_hin)
        {
            tr.position = Vector3.Lerp(tr.position, v3_right, speed * Time.deltaTime);
            if (tr.position.x >= v3_right.x - .25f) bl_hin = false;
        }
        else
        {
            tr.position = Vector3.Lerp(tr.position, v3_left, speed * Time.deltaTime);
            if (tr.position.x <= v3_left.x + .25f) bl_hin = true;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag != "Player")
        {
            // The particle system is moved to the hit object's position before it plays.
            other.gameObject.SetActive(false);
            ps.transform.position = other.transform.position;
            ps.Play();
        }
    }
}
