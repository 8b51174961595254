using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base for screens managed by WordCrow. StartCall runs the one-time setup, then StartupCall and
/// ShutdownCall show and hide the app.
/// </summary>
public class App : MonoBehaviour
{
    public RectTransform horizontalResizer, verticalResizer;
    public GameObject[] activateOnStart;

    protected RectTransform mainRect;
    protected Transform initialLayer;
    protected List<GUIObject> objects;
    protected WordCrow wordCrow;
    protected RectTransform resizer;

    public virtual void StartCall(WordCrow wc)
    {
        wordCrow = wc;
        objects = new List<GUIObject>();
        mainRect = GetComponent<RectTransform>();
        // Saved so ReturnToLayer can restore the parent this app had at setup after MoveToLayer
        // reparents it.
        initialLayer = mainRect.parent;

        //Start all of the backmost objects, such as the background shape and colors.
        for (int i = 0; i < activateOnStart.Length; ++i)
            activateOnStart[i].SetActive(true);
        
        // Layout is picked once, at setup. A square screen gets the vertical layout. Only
        // GUIObjects under the chosen resizer go into objects, so AssignObjects sees that layout
        // alone.
        if (Screen.width > Screen.height)
        {
            horizontalResizer.gameObject.SetActive(true);
            verticalResizer.gameObject.SetActive(false);
            objects.AddRange(horizontalResizer.GetComponentsInChildren<GUIObject>());
            resizer = horizontalResizer;
        }
        else
        {
            horizontalResizer.gameObject.SetActive(false);
            verticalResizer.gameObject.SetActive(true);
            objects.AddRange(verticalResizer.GetComponentsInChildren<GUIObject>());
            resizer = verticalResizer;
        }
        Utility.ResizeBG(resizer, true);
        AssignObjects();
        
    }

    public void ReturnToLayer()
    {
        mainRect.SetParent(initialLayer);
        // Reset after reparenting so the app sits on the new parent's anchor instead of keeping
        // its old offset.
        mainRect.anchoredPosition = Vector2.zero;
    }

    public void MoveToLayer(Transform layer)
    {
        mainRect.SetParent(layer);
        mainRect.anchoredPosition = Vector2.zero;
    }

    public virtual void StartupCall()
    {
        gameObject.SetActive(true);
    }

    public virtual void ShutdownCall()
    {
        gameObject.SetActive(false);
        // Hides the app first, then undoes any MoveToLayer.
        ReturnToLayer();
    }

    public void Active(bool b)
    {
        gameObject.SetActive(b);
    }

    public virtual void Back()
    {

    }

    public virtual void ButtonClicked(int ind)
    {
    }

    public virtual void ButtonClicked(int ind, string code)
    {
        // Forwards only when code is empty. A non-empty code is dropped unless a subclass
        // overrides this.
        if (code.Length <= 0)
            ButtonClicked(ind);
    }

    public virtual void ButtonClicked(string str)
    {

    }

    /// <summary>
    /// Called when the first direct touch input is made on a tile
    /// </summary>
    /// <param name="tile">the tile that is being touched</param>
    public virtual void TileDown(DragTile tile)
    {

    }

    /// <summary>
    /// Called when a new tile is touched after TileDown has been called.
    /// Not called if the first tile is entered as well.
    /// </summary>
    /// <param name="tile">the new tile that is entered</param>
    public virtual void TileEnter(DragTile tile)
    {

    }

    /// <summary>
    /// Called when the first direct touch input is made on a square
    /// </summary>
    /// <param name="sq">the square that is being touched</param>
    public virtual void SquareDown(BoardSquare sq)
    {

    }

    /// <summary>
    /// Called when a new square is touched after SquareDown has been called.
    /// Not called if the first square is entered as well.
    /// </summary>
    /// <param name="sq">the new square that is entered</param>
    public virtual void SquareEnter(BoardSquare sq)
    {

    }

    /// <summary>
    /// Hook run last in StartCall, once objects holds the active layout's GUIObjects.
    /// </summary>
    public virtual void AssignObjects()
    {

    }

    /// <summary>
    /// Sends the inputs to WordCrow 
    /// </summary>
    public void UpdateProgressDialog(string statusText, float perc, string title = "Generating Database...")
    {
        wordCrow.UpdateProgressDialog(statusText, perc, title);
    }

    public void RemoveDBProgress()
    {
        wordCrow.RemoveDBProgress();
    }
}
