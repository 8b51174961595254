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
}
