/*
 * Shows a modal message: a panel prefab is placed under the canvas, its text and close label are
 * filled in, an Overlay is shown and touch input is disabled. The close button's listener undoes
 * all three.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessagePanelManager : App.Manager<MessagePanelManager> {

    public GameObject panelPrefab;
    public Canvas canvas;

    void Awake() {
    }

    // Use this for initialization
    void Start() {
    }

    public void showMessage(string message) {
        var panel = Instantiate(panelPrefab) as GameObject;
        // Passing false keeps the prefab's local position, rotation and scale under the canvas.
        panel.transform.SetParent(canvas.transform, false);

        panel.transform.Find("Text").GetComponent<Text>().text = message;
        panel.transform.Find("Button").Find("Text").GetComponent<Text>().text = I18N.get("msg.close");
        panel.transform.Find("Button").GetComponent<Button>().onClick.AddListener(() => {
            Destroy(panel);
            canvas.transform.Find("Overlay").gameObject.SetActive(false);
            App.Manager<TouchController>.instance.enable();
        });

        canvas.transform.Find("Overlay").gameObject.SetActive(true);
        App.Manager<TouchController>.instance.disable();
    }
}
