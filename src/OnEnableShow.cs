/*
 * Activates Obj each time this component is enabled, and skips a null Obj.
 */
using UnityEngine;
 
public class OnEnableShow : MonoBehaviour
{
    public GameObject Obj;

    //激活隐藏
    void OnEnable()
    {
        if (Obj != null)
        {
            Obj.SetActive(true);
        }
    }
}
