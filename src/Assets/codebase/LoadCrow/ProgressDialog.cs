/*
 * Shows a popup with a title, a message and a bar that widens with progress, and hides it again
 * when its back button is pressed. AssignObjects has to run before StartCall, because StartCall
 * attaches the back-button listener to the button that AssignObjects stores. Each
 * UpdateProgressDialog calls StartupCall, and RemoveDBProgress hides the dialog and calls
 * ShutdownCall.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ProgressDialog : App
{
    private GUIObject progressDialog;
    private TextMeshProUGUI progressText;
    private TextMeshProUGUI progressTitle;
    private RectTransform progressBar;
    private Button progressBack;

    public override void StartCall(WordCrow wc)
    {
        base.StartCall(wc);
        progressBack.onClick.AddListener(() => RemoveDBProgress());
    }

    /// <summary>
    /// Given a set of GUI Objects from the page defn file,
    /// re-assign them back to the engine's variables as specified
    /// using the button controls dict.
    /// </summary>
    public override void AssignObjects()
    {
        for (int i = 0; i < objects.Count; i++)
        {
            GUIObject obj = objects[i];
            if (obj.name == "ProgressDialog")
            {
                progressDialog = obj;
                // The dialog's parts are taken by position: rects[1] is the bar, texts[0] the
                // title, texts[1] the message and buttons[0] the back button. Reordering them in
                // the page definition would bind the wrong parts.
                progressBar = progressDialog.rects[1];
                progressText = progressDialog.texts[1];
                progressTitle = progressDialog.texts[0];
                progressBack = progressDialog.buttons[0];
            }
        }
    }

    public void UpdateProgressDialog(string txt, float perc, string title = "Generating Database...")
    {
        StartupCall();

        progressDialog.Active(true);
        progressText.text = txt;
        progressTitle.text = title;
        // Only the x scale changes, so perc is expected in 0..1; for example, 0.4 draws the bar at
        // 40% of its full width.
        progressBar.localScale = new Vector3(perc, 1.0f, 1.0f);
        // The back button stays hidden until perc reaches 1.0, so the dialog can be dismissed only
        // once the work is finished.
        if (perc < 1.0f)
        {
            progressBack.gameObject.SetActive(false);
        }
        else
        {
            progressBack.gameObject.SetActive(true);
        }
    }

    public void RemoveDBProgress()
    {
        progressDialog.Active(false);
        ShutdownCall();
    }
}
