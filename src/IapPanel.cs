using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class IapPanel : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // With no button assigned, the panel cannot hide itself.
        if (!btn) {
            return;
        }
        btn.onClick.AddListener(() => {
            gameObject.SetActive(false);
        });
    }

    [SerializeField] private Button btn;
}
