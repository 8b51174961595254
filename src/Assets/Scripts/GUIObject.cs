using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// A piece of an app's screen, found by its name; rects[0] is its own RectTransform.
/// </summary>
public class GUIObject : MonoBehaviour
{
    public RectTransform[] rects;
    public TextMeshProUGUI[] texts;
    public Button[] buttons;
    public Image[] images;
    public int index;

    public void Active(bool b)
    {
        gameObject.SetActive(b);
    }

    /// <summary>
    /// Sends the clicks of its buttons to the app's ButtonClicked, by the buttons' names.
    /// </summary>
    public void SendClicksTo(App app)
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            string name = buttons[i].name;
            buttons[i].onClick.AddListener(() => { app.ButtonClicked(name); });
        }
    }
}
