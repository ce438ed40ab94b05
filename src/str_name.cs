/*
 * Holds a skin's display name and a material; the shop reads the name from each preview instance.
 */
using UnityEngine;
 
public class str_name : MonoBehaviour
{
    public string skinName;
    public Material mat_ps;
}
