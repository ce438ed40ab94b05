/*
 * Makes the Button on this GameObject activate the serialized iapPanel when clicked, adding the
 * listener once at Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class HwShowIapBtn : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        init();
    }

    [SerializeField] private Transform iapPanel;

    private Button btn;
    void init() {
        btn = gameObject.GetComponent<Button>();
        // With no Button component, no listener is added and the script does nothing.
        if (!btn) {
            return;
        }
        btn.onClick.AddListener(() => {
            iapPanel.gameObject.SetActive(true);
        });
    }
}
