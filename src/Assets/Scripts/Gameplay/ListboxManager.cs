/*
 * Runs the listbox screen: it lists the saved listbox files, lets the user pick one, and then
 * save, load, rename, delete, quiz or add words to it, plus a settings overlay for the chosen
 * listbox's scoring values. At startup only names and timestamps are read from the Listboxes
 * folder; a listbox's words are read by LoadListboxCRT the first time an action needs them, and
 * its loaded flag stops a second read. Selection is kept in barSelected and activeListbox, and
 * SyncListboxes rebuilds the bar GUI from the listboxes list after every change. listboxes and
 * listboxNames are parallel lists kept aligned by listboxIndex. Long file reads and writes run as
 * coroutines that yield every 1000 words to update a progress dialog.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System;
using System.Linq;
using TMPro;
using SimpleFileBrowser;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// Screen app driven through the App lifecycle: AssignObjects wires GUI objects by name, StartCall
/// builds the rank bars and reads listbox metadata, and StartupCall(list) opens the screen in
/// listbox view.
/// </summary>
public class ListboxManager : App {

    /// <summary>
    /// Background tint of the chosen listbox bar (light green); every other bar gets BAR_IDLE_COLOR
    /// (light grey).
    /// </summary>
    private static Color BAR_SELECTED_COLOR = new Color( 0.6f, 1f, 0.6f);
    private static Color BAR_IDLE_COLOR = new Color( 0.8f, 0.8f, 0.8f);

    // Main Header
    private GUIObject mainHeader;

    // Listbox View
    [Header( "Listbox View")]
    private GUIObject listboxParent;
    private GUIObject listboxView; // GUI of the listbox view
    private GUIObject listboxBar; // GUI of the prefab
    /// <summary>
    /// Height of one listbox bar, used as the vertical step between bars and to size the scroll
    /// content.
    /// </summary>
    private float listboxBarHeight;
    private GUIObject buttonParent;
    private GameObject selectionButtons;
    private GameObject saveButtons;
    private TMP_InputField saveFileInput;
    private TextMeshProUGUI warningText;
    private Listbox activeListbox; // The content of the actively selected listbox

    /// <summary>
    /// -1 means no bar is chosen; otherwise an index into listboxes and listboxBars.
    /// </summary>
    private int barSelected; // idx of selected listbox

    private GameObject addButton;

    // Settings View
    [Header( "Settings View" )]
    private GUIObject settingsParent;
    private GUIObject correctHeader;
    private GUIObject wrongHeader;
    private GUIObject scoreHeader;
    private GUIObject scoreZeroHeader;
    private GUIObject rankHeader;
    private GUIObject resetHeader;
    private GUIObject rankBarPrefab;
    private GUIObject resetNoyesButton;
    /// <summary>
    /// Width and height of one rank bar, taken from the rank bar template and used to lay the bars
    /// out in a grid.
    /// </summary>
    private Vector2 rankBarSize;

    private TMP_InputField correct_correct;
    private TMP_InputField correct_rank;
    private TMP_InputField wrong_wrong;
    private TMP_InputField wrong_rank;
    private TMP_InputField score_hour;
    private TMP_InputField score_score;
    private TMP_InputField scorezero_rank;

    private GUIObject settingsBackButton;
    private GUIObject settingsSaveButton;

    private TextMeshProUGUI settingsWarning;


    // Data
    private List<string> listboxNames;
    /// <summary>
    /// Kept aligned with listboxNames: the same index refers to the same listbox in both lists.
    /// </summary>
    private List<Listbox> listboxes; // Metadata of listboxes
    /// <summary>
    /// Pool of bar instances; bars past listboxes.Count are hidden rather than destroyed so they
    /// can be reused.
    /// </summary>
    private List<GUIObject> listboxBars; // list of spawned in prefabs

    private List<Word> activeWordList; // Wordlist of the MainBoard, is null if refreshing

    /// <summary>
    /// One bar per rank, built once in StartCall; rankBarInputs holds each bar's input field in the
    /// same order.
    /// </summary>
    private GUIObject[] rankBars;
    private TMP_InputField[] rankBarInputs;
    /// <summary>
    /// Input fields for the non-rank settings, in the order the header cases in AssignObjects
    /// append them.
    /// </summary>
    private List<TMP_InputField> settingsInputs;

    /// <summary>
    /// 0 : Screen is active and its possible to be deleting the selected listbox.
    /// 1 : Requires a second click to complete the delete
    /// 2 : The delete has been completed and will be removed in the next frame.
    /// </summary>
    private int deleteClicked;

    /// <summary>
    /// Ticks down in seconds when the deleteClicked variable is above 0 to act as a reset to the double-click
    /// </summary>
    private float deleteClickTimer;

    // Miscellaneous

    /// <summary>
    /// Used for computing times since last review
    /// </summary>
    private int loadingHours;

    /// <summary>
    /// Copied from Listbox.NUM_RANKS in StartCall.
    /// </summary>
    private int NUM_RANKS;
    /// <summary>
    /// Count of settingsInputs once the header fields have been appended.
    /// </summary>
    private int NUM_SETTINGS;
    /// <summary>
    /// Overwritten in StartCall with the number of rank bars that fit across the rank header.
    /// </summary>
    private int RANK_BARS_COLUMNS = 2;

    public override void StartCall(WordCrow wc) {

        // AssignObjects appends the settings fields to this list, so it has to exist before that
        // runs.
        settingsInputs = new List<TMP_InputField>();

        base.StartCall( wc);

        // Initialize variables
        listboxes = new List<Listbox>();
        listboxNames = new List<string>();
        listboxBars = new List<GUIObject>();

        warningText.SetText( "", true);
        barSelected = -1;
        activeListbox = null;

        // The little add/quiz/load menus off to the side of selections should be deactivated at the start.
        selectionButtons.SetActive( false);
        saveButtons.SetActive( false);

        // Rank arrays are sized from Listbox.NUM_RANKS so the GUI matches the listbox's ranks
        // array used by SyncSettingsCRT and CheckInputs.
        NUM_RANKS = Listbox.NUM_RANKS;
        NUM_SETTINGS = settingsInputs.Count;
        rankBars = new GUIObject[ NUM_RANKS ];
        rankBarInputs = new TMP_InputField[ NUM_RANKS ];
        rankBarSize = rankBarPrefab.rects[ 0 ].sizeDelta;
        // The template stays hidden; only its instances are shown.
        rankBarPrefab.Active(false);

        // Columns are the header width divided by the bar width, rounded; for example a 600 wide
        // header with 300 wide bars gives 2 columns.
        RANK_BARS_COLUMNS = Mathf.RoundToInt( rankHeader.rects[ 0 ].sizeDelta.x / rankBarSize.x );


        // Lays the bars out row by row; with 2 columns bar 3 lands in column 1, row 1, at (width,
        // -height).
        for ( int i = 0; i < NUM_RANKS; i++ ) {
            GameObject newBar = GameObject.Instantiate( rankBarPrefab.gameObject, rankHeader.rects[ 0 ] );
            GUIObject script = newBar.GetComponent<GUIObject>();
            newBar.SetActive(true);
            rankBars[ i ] = script;
            // rects[1] of each bar holds the input for that rank's entry score.
            rankBarInputs[ i ] = script.rects[ 1 ].GetComponent<TMP_InputField>();
            rankBars[ i ].rects[ 0 ].anchoredPosition = new Vector2( rankBarSize.x * ( i % RANK_BARS_COLUMNS ), -rankBarSize.y * ( i / RANK_BARS_COLUMNS ) );
            rankBars[ i ].texts[ 0 ].SetText( "Rank " + ( i + 1 ) + " : Entry Score = ", true);
        }

        // The last rank is labelled with a "+" since it covers that rank and above.
        int end = NUM_RANKS - 1;
        rankBars[ end ].texts[ 0 ].SetText( "Rank " + ( end + 1 ) + "+ : Entry Score = ", true);

        // Load in saved listboxes
        LoadListboxes();
    }


    /// <summary>
    /// Parameterless entry passes null, so the screen opens without the save and add controls.
    /// </summary>
    public override void StartupCall() {
        StartupCall( null);
    }


    public override void ShutdownCall() {
        base.ShutdownCall();
    }


    /// <summary>
    /// A non-null list means the screen was opened from a word list: Save and Add then write those
    /// words to a listbox, and the list is kept in activeWordList for them.
    /// </summary>
    public void StartupCall(List<Word> list) {

        base.StartupCall();
        warningText.SetText( "", true);
        activeWordList = list;
        barSelected = -1;

        // Active saveButtons only if coming from a wordlist
        if ( list != null ) {
            // Save and Add only make sense with a word list to save, so they are shown only in
            // that case.
            saveButtons.SetActive( true);
            addButton.SetActive(true);
        }
        else {
            saveButtons.SetActive( false);
            addButton.SetActive(false);
        }

        ShowListboxView( true);
    }

    /// <summary>
    /// Matches each GUI object by its object name and stores it in the matching field, also caching
    /// sub-components and hooking button listeners.
    /// </summary>
    public override void AssignObjects() {

        for ( int i = 0; i < objects.Count; i++ ) {
            GUIObject script = objects[ i ];
            switch ( script.name ) {
                case "Header":
                    mainHeader = script;
                    break;
                case "ListboxView":
                    listboxView = script;
                    break;
                case "ListboxBar":
                    listboxBar = script;
                    // Bar height is read before the template is hidden; SyncListboxes uses it to
                    // stack the copies.
                    listboxBarHeight = listboxBar.rects[ 0 ].sizeDelta.y;
                    listboxBar.Active( false);
                    break;
                case "ListboxParent":
                    listboxParent = script;
                    break;
                case "SettingsParent":
                    settingsParent = script;
                    settingsWarning = settingsParent.texts[ 0 ];
                    break;
                case "CorrectHeader":
                    correctHeader = script;
                    correct_correct = correctHeader.rects[ 1 ].GetComponent<TMP_InputField>();
                    correct_rank = correctHeader.rects[ 2 ].GetComponent<TMP_InputField>();
                    // Order of these Add calls sets the order of settingsInputs, which CheckInputs
                    // walks by index.
                    settingsInputs.Add( correct_correct);
                    settingsInputs.Add(correct_rank);
                    break;
                case "WrongHeader":
                    wrongHeader = script;
                    wrong_wrong = wrongHeader.rects[ 1 ].GetComponent<TMP_InputField>();
                    wrong_rank = wrongHeader.rects[ 2 ].GetComponent<TMP_InputField>();
                    settingsInputs.Add(wrong_wrong);
                    settingsInputs.Add(wrong_rank);
                    break;
                case "ScoreHeader":
                    scoreHeader = script;
                    score_hour = scoreHeader.rects[ 1 ].GetComponent<TMP_InputField>();
                    score_score = scoreHeader.rects[ 2 ].GetComponent<TMP_InputField>();
                    settingsInputs.Add(score_hour);
                    settingsInputs.Add(score_score);
                    break;
                case "ScoreZeroHeader":
                    scoreZeroHeader = script;
                    scorezero_rank = scoreZeroHeader.rects[ 1 ].GetComponent<TMP_InputField>();
                    settingsInputs.Add(scorezero_rank);
                    break;
                case "RankHeader":
                    rankHeader = script;
                    break;
                case "ResetHeader":
                    resetHeader = script;
                    break;
                case "Noyes":
                    resetNoyesButton = script;
                    // Clicking the reset button flips resetScore on the active listbox.
                    resetNoyesButton.buttons[ 0 ].onClick.AddListener( () => { ToggleReset( true); } );
                    break;
                case "RankBar":
                    rankBarPrefab = script;
                    break;
                case "SettingsBack":
                    settingsBackButton = script;
                    settingsBackButton.buttons[ 0 ].onClick.AddListener( () => { ButtonClicked( settingsBackButton.name); } );
                    break;
                case "SettingsSave":
                    settingsSaveButton = script;
                    settingsSaveButton.buttons[ 0 ].onClick.AddListener( () => { ButtonClicked( settingsSaveButton.name); } );
                    break;
                case "ButtonParent":
                    buttonParent = script;
                    for ( int j = 0; j < buttonParent.buttons.Length; j++ ) {
                        string name = buttonParent.buttons[ j ].name;
                        // name is declared inside the loop body, so each listener captures its own
                        // button name and not the last one.
                        buttonParent.buttons[ j ].onClick.AddListener( () => { ButtonClicked( name); } );
                        // A button whose name starts with 'A' is kept as addButton so StartupCall
                        // can show or hide it.
                        if ( name[ 0 ] == 'A' ) {
                            addButton = buttonParent.buttons[ j ].gameObject;
                        }
                    }
                    // rects 1 and 2 are the selection and save button groups, rects 3 the filename
                    // input.
                    selectionButtons = buttonParent.rects[ 1 ].gameObject;
                    saveButtons = buttonParent.rects[ 2 ].gameObject;
                    saveFileInput = buttonParent.rects[ 3 ].GetComponent<TMP_InputField>();
                    warningText = buttonParent.texts[ 0 ];
                    break;
            }
        }
    }

    /// <summary>
    /// Switches between the settings and listbox parent screens
    /// </summary>
    /// <param name="b">true to make listbox screen active and settings inactive, false for the reverse.</param>
    public void ShowListboxView( bool b) {
        // Exactly one of the two screens is active at a time.
        listboxParent.gameObject.SetActive( b);
        settingsParent.gameObject.SetActive( !b);

        if ( b) {
            SyncListboxes();
        }
        else {
            // Settings need the listbox's saved values, which may have to be read from disk first,
            // so this runs as a coroutine.
            StartCoroutine( SyncSettingsCRT() );
        }
    }

    /// <summary>
    /// Fills the settings overlay from activeListbox, loading the listbox first if needed; callers
    /// only open settings when activeListbox is set.
    /// </summary>
    public IEnumerator SyncSettingsCRT() {
        // Load the active listbox if it isn't already
        if ( !activeListbox.loaded) {
            // LoadListboxCRT calls RemoveListbox when the file is gone, which sets activeListbox
            // to null.
            yield return LoadListboxCRT( activeListbox);
        }

        // A listbox whose savefile is gone was removed by the load, so go back to the listbox view
        if ( activeListbox == null ) {
            // Returns to the list, which SyncListboxes redraws without the removed entry.
            ShowListboxView( true);
            yield break;
        }

        // Sync the values with the ones saved in the listbox
        correct_correct.text = activeListbox.correctAnswers.ToString();
        correct_rank.text = activeListbox.correctRank.ToString();
        wrong_wrong.text = activeListbox.wrongAnswers.ToString();
        wrong_rank.text = activeListbox.wrongRank.ToString();
        score_hour.text = activeListbox.hours.ToString();
        score_score.text = activeListbox.score.ToString();
        scorezero_rank.text = activeListbox.scorezero.ToString();

        // false only refreshes the Yes/No button to the stored resetScore, without flipping it.
        ToggleReset( false);

        for ( int i = 0; i < NUM_RANKS; i++ ) {
            // Each rank input shows the stored entry score for that rank.
            rankBarInputs[ i ].text = activeListbox.ranks[ i ].ToString();
        }

        settingsWarning.SetText( "", true);

        // Change the header text
        mainHeader.texts[ 0 ].SetText( "Listbox Settings - " + activeListbox.name, true);
    }

    /// <summary>
    /// Toggles the current selection of the resetScore and updates the GUI
    /// </summary>
    /// <param name="toggle">If true, the resetScore boolean is flipped. Otherwise, simply update the GUI according to the value of resetScore.</param>
    public void ToggleReset( bool toggle = true) {
        // Either way the button is then redrawn: green-style YES colour and "Yes" when resetScore
        // is set, NO colour and "No" otherwise.
        if ( toggle ) {
            activeListbox.resetScore = !activeListbox.resetScore;
        }
        if ( activeListbox.resetScore ) {
            resetNoyesButton.images[ 0 ].color = DBManager.YES_BUTTON;
            resetNoyesButton.texts[ 0 ].SetText( "Yes");
        }
        else {
            resetNoyesButton.images[ 0 ].color = DBManager.NO_BUTTON;
            resetNoyesButton.texts[ 0 ].SetText( "No");
        }
    }


    /// <summary>
    /// Routes clicks by button name; the actions that use a listbox do nothing while barSelected is
    /// -1.
    /// </summary>
    public override void ButtonClicked( string buttonName) {

        switch ( buttonName ) {
            case "Save":
                // SaveListbox may only show an overwrite warning on the first click, and saves on
                // the next click.
                SaveListbox( activeWordList);
                break;
            case "Load":
                // Loading and viewing run as a coroutine because the listbox's words may have to
                // be read from disk first.
                if ( barSelected >= 0 ) {
                    StartCoroutine( LoadAndDisplayCRT( listboxes[ barSelected ] ) );
                }
                break;
            case "Rename": // This should rename the filename of the listbox being clicked
                if ( barSelected >= 0 ) {
                    RenameFile( listboxes[ barSelected ] );
                }
                break;
            case "Quick":
                if ( barSelected >= 0 ) {
                    StartCoroutine( QuickQuizCRT( listboxes[ barSelected ] ) );
                }
                break;
            case "Quiz": // This should activate the 'active list' and let the wordCrow object load quiz screen
                if ( barSelected >= 0 ) {
                    StartCoroutine( QuizCRT( listboxes[ barSelected ] ) );
                }
                break;
            case "Delete": // Try to delete the selected listbox
                if ( barSelected >= 0 ) {
                    // Each click raises the count and restarts a 1 second timer, which Update uses
                    // to reset the count. The listbox is deleted when the count reaches 3: clicks
                    // 1 and 2 set it to 1 and 2, click 3 deletes, provided each click comes within
                    // 1 second of the last.
                    deleteClicked++;
                    if ( deleteClicked < 3 ) {
                        deleteClickTimer = 1f;
                    }
                    else {
                        DeleteListbox();
                    }
                }
                break;
            case "Back": // Return to main menu
                ShutdownCall();
                break;
            case "Settings": // Go to settings overlay
                if ( activeListbox != null ) {
                    ShowListboxView( false);
                }
                break;
            case "Add":
                if ( activeListbox != null ) {
                    // When wordCrow.ListboxAddRedundancy returns true, a warning is shown and
                    // nothing is added.
                    if ( !wordCrow.ListboxAddRedundancy( activeListbox)) {
                        StartCoroutine( AddToListboxCRT( activeListbox, activeWordList));
                    }
                    else {
                        warningText.SetText( "A listbox can't really have words added from itself...", true);
                    }
                }
                break;
            case "SettingsSave":
                // CheckInputs writes the values into activeListbox only when every field is valid;
                // only then is the file updated.
                if ( activeListbox != null && CheckInputs() ) {
                    // Save the listbox with changes
                    StartCoroutine( SaveListboxFastCRT( activeListbox));
                }
                break;
            case "SettingsBack":
                ShowListboxView( true);
                break;
        }
    }


    /// <summary>
    /// Handler for a bar click, with the bar's index captured when the bar was created; a negative
    /// index clears the selection.
    /// </summary>
    public void ListBarClicked( int ind) {

        // Toggle background color of newly selected bar and possibly the previously selected bar
        if ( barSelected >= 0 ) {
            // Resets the old bar's colour before barSelected changes.
            listboxBars[ barSelected ].images[ 0 ].color = BAR_IDLE_COLOR;
        }

        barSelected = ind;

        if ( barSelected >= 0 ) {
            activeListbox = listboxes[ barSelected ];
            listboxBars[ barSelected ].images[ 0 ].color = BAR_SELECTED_COLOR;
            // Puts the listbox's name in the filename input, so Rename and Save start from the
            // current name.
            saveFileInput.text = listboxes[ barSelected ].name;
            selectionButtons.SetActive( true);
        }
        else {
            selectionButtons.SetActive( false);
            activeListbox = null;
        }
    }

    /// <summary>
    /// Deletes the listbox's file, then drops it from both lists and redraws through RemoveListbox.
    /// </summary>
    public void DeleteListbox() {
        if ( activeListbox != null ) {
            File.Delete( Application.persistentDataPath + "/Listboxes/" + activeListbox.name + ".txt");
            RemoveListbox( activeListbox);
        }
    }

    /// <summary>
    /// Reads only names and timestamps from the Listboxes folder; word data stays on disk until
    /// LoadListboxCRT reads it.
    /// </summary>
    public void LoadListboxes() {
        string savepath = Application.persistentDataPath + "/Listboxes/";

        if ( !Directory.Exists( savepath)) {
            Directory.CreateDirectory( savepath);
        }
        else {
            // A folder that had to be created has no files, so only an existing folder is scanned.
            string[] files = Directory.GetFiles( savepath, "*.txt");
            for ( int i = 0; i < files.Length; i++ ) {
                Listbox newBox = new Listbox();
                // The name is the part of the file name before the first '_'; RenameFile and
                // SaveListbox strip '_' from names so they keep their whole name.
                string[] split = Path.GetFileNameWithoutExtension( files[ i ]).Split( '_');
                newBox.name = split[ 0];
                // The timestamp shown on each bar is the file's last access time.
                newBox.timestamp = File.GetLastAccessTime( files[ i ] );
                listboxes.Add( newBox);
                listboxNames.Add( newBox.name);
                // Matches the entry's index because listboxes is empty when StartCall calls this.
                newBox.listboxIndex = i;
            }
        }
    }

    /// <summary>
    /// Removes the entry at box.listboxIndex from both parallel lists, clears the selection and
    /// redraws the bars.
    /// </summary>
    public void RemoveListbox( Listbox box) {
        listboxes.RemoveAt( box.listboxIndex);
        listboxNames.RemoveAt( box.listboxIndex);
        box = null;

        // Reset the values that were pointing to the removed listbox
        barSelected = -1;
        // The removed entry may be the one selected, so the selection is dropped and no action
        // keeps pointing to it.
        activeListbox = null;

        // Sync here to bring the GUI up-to-date
        SyncListboxes();
    }

    /// <summary>
    /// Rebuilds the bar list from listboxes, reusing pooled bars, and reapplies selection colour
    /// and selection buttons from barSelected.
    /// </summary>
    public void SyncListboxes() {

        // Any redraw cancels a half-done delete, so a delete needs its clicks without a change of
        // view in between.
        deleteClicked = 0;
        deleteClickTimer = 0;

        for ( int i = 0; i < listboxes.Count; i++ ) {
            GameObject newObj;
            GUIObject script;
            // New bars are created only when the pool is too small.
            if ( i >= listboxBars.Count ) {
                newObj = GameObject.Instantiate( listboxBar.gameObject, listboxView.rects[ 1 ] );
                script = newObj.GetComponent<GUIObject>();
                listboxBars.Add( script);
                // The loop variable is copied so each listener keeps its own bar index instead of
                // the final value of i.
                int ind = i;
                script.buttons[ 0 ].onClick.AddListener( () => { ListBarClicked( ind); } );
            }
            else {
                newObj = listboxBars[ i ].gameObject;
                script = listboxBars[ i ];
            }

            newObj.SetActive( true);

            // Bars stack downward one bar height apart; bar 2 sits at y = -2 × height.
            script.rects[ 0 ].anchoredPosition = new Vector2(0, -listboxBarHeight * i);
            script.index = i;
            script.texts[ 0 ].SetText( listboxes[ i ].name, true);
            script.texts[ 1 ].SetText( listboxes[ i ].timestamp.ToString(), true);
            if ( barSelected == i ) {
                script.images[ 0 ].color = BAR_SELECTED_COLOR;
            }
            else {
                script.images[ 0 ].color = BAR_IDLE_COLOR;
            }

            // Possibly a silly way to do this, but make sure the listboxes know what index they're at in the list
            listboxes[ i ].listboxIndex = i;
        }

        // Ensure the content can be scrolled along to find our loaded listboxes
        Vector2 size = listboxView.rects[ 1 ].sizeDelta;
        // Content height is count × bar height, so with 5 listboxes of height 60 the scroll area
        // is 300 tall.
        size.y = listboxBarHeight * listboxes.Count;
        listboxView.rects[ 1 ].sizeDelta = size;

        // Bars beyond the current count stay in the pool but are hidden.
        for ( int i = listboxes.Count; i < listboxBars.Count; i++ ) {
            listboxBars[ i ].Active( false);
        }

        // activeListbox is taken again from the list, because indices may have shifted after a
        // removal.
        if ( barSelected >= 0 ) {
            selectionButtons.SetActive( true);
            activeListbox = listboxes[ barSelected ];
        }
        else {
            selectionButtons.SetActive( false);
            activeListbox = null;
        }

        // Change the header text
        mainHeader.texts[ 0 ].SetText( "Listbox Manager", true);
    }

    /// <summary>
    /// Checks every rank and settings field is a whole number &gt;= 0 and returns true only if all
    /// are. Invalid fields are reset to the stored values; nothing is written unless all fields
    /// pass.
    /// </summary>
    public bool CheckInputs() {

        bool problemo = false;
        settingsWarning.SetText( "", true);
        int[] rankList = new int[ NUM_RANKS ];
        int[] saveList = new int[ NUM_SETTINGS];

        // Empty or non-numeric text, or a negative number, counts as a problem; for example "-3"
        // parses but is rejected.
        for ( int i = 0; i < NUM_RANKS; i++ ) {
            if ( rankBarInputs[ i ].text.Length <= 0) {
                problemo = true;
                rankBarInputs[ i ].text = activeListbox.ranks[ i ].ToString();
            }
            else {
                // An empty field never reaches TryParse because of the length check above.
                if ( !int.TryParse( rankBarInputs[ i ].text, out rankList[ i ] ) || rankList[ i ] < 0 ) {
                    problemo = true;
                    rankBarInputs[ i ].text = activeListbox.ranks[ i ].ToString();
                }
            }
        }

        // Same checks for the settings fields, with SyncSettings and -1 putting back the stored
        // value.
        for ( int i = 0; i < NUM_SETTINGS; i++ ) {
            if ( settingsInputs[ i ].text.Length <= 0) {
                problemo = true;
                SyncSettings( settingsInputs[ i ], -1 );
            }
            else {
                if ( !int.TryParse( settingsInputs[ i ].text, out saveList[ i ] ) || saveList[ i ] < 0 ) {
                    problemo = true;
                    SyncSettings( settingsInputs[ i ], -1 );
                }
            }
        }

        // if there's any problem with the inputs, display warning
        if ( problemo ) {
            // The reverted fields stay visible with their old values, so the user sees what was
            // kept.
            settingsWarning.SetText( "Please make sure all inputs are filled in and are >= 0. Any inputs not meeting this criteria have been reverted to the previously saved values.");
            return false;
        }
        else { // Otherwise save the inputs to the listbox data
            // Reached only when all fields passed, so the listbox is updated all at once or not at
            // all.
            for ( int i = 0; i < NUM_RANKS; i++ ) {
                activeListbox.ranks[ i ] = rankList[ i ];
            }
            for ( int i = 0; i < NUM_SETTINGS; i++ ) {
                SyncSettings( settingsInputs[ i ], saveList[ i ] );
            }
        }

        return true;
    }

    /// <summary>
    /// Renames the selected listbox to the filename input text with '_' removed, by copying its
    /// file to the new path and deleting the old one.
    /// </summary>
    public void RenameFile( Listbox box) {

        warningText.SetText( "", true);
        string newName = saveFileInput.text;
        // Underscores are removed because LoadListboxes cuts names at the first '_'.
        newName = newName.Replace( "_", "");

        // An empty name does nothing apart from clearing the warning.
        if ( newName.Length > 0 ) {
            // Check if new name is already used for a list name
            if ( !listboxNames.Contains( newName)) {
                // check if the listbox seems to be valid (file paths don't always exist)
                string path = Application.persistentDataPath + "/Listboxes/" + box.name + ".txt";
                string newpath = Application.persistentDataPath + "/Listboxes/" + newName + ".txt";

                // When the file is missing, the entry is dropped from the list instead.
                if ( File.Exists( path)) {
                    // Move file to new path and delete old one
                    string[] lines = File.ReadAllLines( path);
                    // The new file is written before the old one is deleted, so the data is in the
                    // new file before the old file is removed.
                    File.WriteAllLines( newpath, lines);
                    File.Delete( path);

                    // Update the saved name
                    warningText.SetText( box.name + " succesfully renamed to " + newName, true);
                    box.name = newName;
                    // listboxNames is kept in step so later name checks see the new name.
                    listboxNames[ box.listboxIndex ] = newName;
                    SyncListboxes();
                }
                else {
                    warningText.SetText( "The savefile for this listbox was somehow not found.. removing it from the list" );
                    RemoveListbox( box );
                }
            }
            else {
                warningText.SetText( "This name is already in use. Can't rename to that, sorry");
            }
        }
    }

    /// <summary>
    /// With val &lt; 0 the field is reset to the stored value; otherwise val is written into the
    /// matching field of activeListbox. The field is picked by the input field's object name.
    /// </summary>
    public void SyncSettings( TMP_InputField field, int val = -1) {
        string fieldName = field.name;
        // A field whose name matches no case is left unchanged.
        switch ( fieldName ) 
        {
            case "correct_correct":
                if ( val < 0 ) {
                    field.text = activeListbox.correctAnswers.ToString();
                }
                else {
                    activeListbox.correctAnswers = val;
                }
                break;
            case "correct_rank":
                if ( val < 0 ) {
                    field.text = activeListbox.correctRank.ToString();
                }
                else {
                    activeListbox.correctRank = val;
                }
                break;
            case "wrong_wrong":
                if ( val < 0 ) {
                    field.text = activeListbox.wrongAnswers.ToString();
                }
                else {
                    activeListbox.wrongAnswers = val;
                }
                break;
            case "wrong_rank":
                if ( val < 0 ) {
                    field.text = activeListbox.wrongRank.ToString();
                }
                else {
                    activeListbox.wrongRank = val;
                }
                break;
            case "score_hour":
                if ( val < 0 ) {
                    field.text = activeListbox.hours.ToString();
                }
                else {
                    activeListbox.hours = val;
                }
                break;
            case "score_score":
                if ( val < 0 ) {
                    field.text = activeListbox.score.ToString();
                }
                else {
                    activeListbox.score = val;
                }
                break;
            case "scorezero":
                if ( val < 0 ) {
                    field.text = activeListbox.scorezero.ToString();
                }
                else {
                    activeListbox.scorezero = val;
                }
                break;
        }
    }


    /// <summary>
    /// Loads the listbox if needed, then hands it to wordCrow for a quick quiz; skips the quiz when
    /// loading removed it.
    /// </summary>
    public IEnumerator QuickQuizCRT( Listbox listbox) {
        if ( !listbox.loaded) {
            yield return LoadListboxCRT( listbox);
        }
        // loaded stays false when the file was missing or the folder absent, so the check stops
        // the quiz in those cases.
        if ( listbox.loaded ) {
            wordCrow.SetActiveListbox( listbox);
            wordCrow.QuickQuiz();
        }
        yield return null;
    }

    /// <summary>
    /// Like QuickQuizCRT but opens the quiz settings app for the listbox instead of starting a quiz
    /// at once.
    /// </summary>
    public IEnumerator QuizCRT( Listbox listbox) {
        if ( !listbox.loaded) {
            yield return LoadListboxCRT( listbox);
        }
        if ( listbox.loaded ) {
            wordCrow.SetActiveListbox( listbox);
            wordCrow.OpenApp( WordCrow.QUIZ_SETTINGS, false, true);
        }
        yield return null;
    }

    /// <summary>
    /// Saves only the settings: rewrites the file's first two lines (stats and ranks) and leaves
    /// the word lines unchanged. Needs no loaded words.
    /// </summary>
    public IEnumerator SaveListboxFastCRT( Listbox listbox) {
        string savepath = Application.persistentDataPath + "/Listboxes/";
        if ( !Directory.Exists( savepath ) ) {
            Directory.CreateDirectory( savepath );
        }

        warningText.SetText( "", true);
        string filepath = savepath + listbox.name + ".txt";
        // A missing file means the entry is removed rather than a new file being made.
        if ( File.Exists( filepath) ) {
            string saveString = "Saving Listbox " + listbox.name;
            UpdateProgressDialog( "Saving", 0f, saveString );
            // Each yield lets a frame pass so the progress dialog shows the new step.
            yield return null;
            string[] allLines = File.ReadAllLines( filepath);
            UpdateProgressDialog( "Saving", 0.33f, saveString);
            yield return null;
            allLines[ 0 ] = listbox.SaveStats();
            allLines[ 1 ] = listbox.SaveRanks();
            UpdateProgressDialog( "Saving", 0.67f, saveString);
            yield return null;
            File.WriteAllLines( filepath, allLines);
            yield return null;
            RemoveDBProgress();
        }
        else {
            warningText.SetText( "The filepath of this listbox does not seem to exist anymore. Removing it from the list");
            RemoveListbox( listbox);
        }
    }

    /// <summary>
    /// Saves activeWordList under the filename input text; a name already in use needs a second
    /// click, and then overwrites the existing listbox.
    /// </summary>
    public void SaveListbox( List<Word> wordlist ) {

        string filename = saveFileInput.text;
        // '_' is stripped and written back so the user sees the name actually used.
        filename = filename.Replace( "_", "");
        saveFileInput.text = filename;

        if ( filename.Length > 0 ) {
            // Check if the filename is already in use
            int idx = listboxNames.IndexOf( filename);
            if ( idx >= 0 ) {
                // Check if the warning is already there, if so then save, otherwise display warning
                if ( warningText.text.Length > 0 && warningText.text[ 0 ] == 'W' ) {
                    // Passing the existing entry makes SaveListboxCRT clear and refill it instead
                    // of adding a duplicate name.
                    StartCoroutine( SaveListboxCRT( wordlist, filename, listboxes[ idx ] ) );
                }
                else
                    warningText.SetText( "Warning: this will overwrite a previously saved list! Click on 'Save' again if you are sure." );
            }
            else {
                StartCoroutine( SaveListboxCRT( wordlist, filename));
            }
        }
        else {
            warningText.SetText( "Name cannot be empty." );
        }
    }

    /// <summary>
    /// Writes a listbox's own words to its file in the full format: stats, ranks, word count, then
    /// two lines per word (word and alphagram).
    /// </summary>
    public IEnumerator SaveListboxCRT( Listbox box ) {

        string savepath = Application.persistentDataPath + "/Listboxes/";
        if ( !Directory.Exists( savepath ) ) {
            Directory.CreateDirectory( savepath );
        }

        warningText.SetText( "");
        string filepath = savepath + box.name + ".txt";
        // File.CreateText replaces any existing file of that name.
        StreamWriter writer = File.CreateText( filepath );

        // create a displayString for progress bar
        string saveString = "Saving Listbox " + box.name;
        int count = box.words.Count;
        int step = 1000;

        // Progress is shown from 0 before the first word is written.
        UpdateProgressDialog( "Saved : " + 0 + " / " + count, 0, saveString );

        // The first three lines match what LoadListboxCRT reads before the word pairs.
        writer.WriteLine( box.SaveStats() );
        writer.WriteLine( box.SaveRanks() );
        writer.WriteLine( count );
        for ( int i = 0; i < count; i++ ) {
            writer.WriteLine( box.words[ i ].SaveStringListbox() );
            writer.WriteLine( box.words[ i ].linkedAlphagram.GetSaveString() );

            // Progress updates and yields at i = 0, 1000, 2000, ...; with 2500 words the bar shows
            // 0, 0.4 and 0.8.
            if ( i % step == 0 ) {
                UpdateProgressDialog( "Saved : " + ( i + 1 ) + " / " + count, 1 * i / (float)count, saveString );
                yield return null;
            }
        }
        box.loaded = true;
        writer.Close();
        RemoveDBProgress();
        SyncListboxes();
        yield return null;
    }

    /// <summary>
    /// Saves a word list to a file under filename and builds the matching in-memory listbox at the
    /// same time. An existing listbox passed in is cleared and refilled; otherwise a new entry is
    /// added to both lists.
    /// </summary>
    public IEnumerator SaveListboxCRT( List<Word> wordlist, string filename, Listbox listbox = null ) {

        string savepath = Application.persistentDataPath + "/Listboxes/";
        if ( !Directory.Exists( savepath ) ) {
            Directory.CreateDirectory( savepath );
        }

        warningText.SetText( "" );
        string filepath = savepath + filename + ".txt";
        StreamWriter writer = File.CreateText( filepath );

        // create a displayString for progress bar
        string saveString = "Saving Listbox " + filename;
        int count = wordlist.Count;
        int step = 1000;

        UpdateProgressDialog( "Saved : " + 0 + " / " + count, 0, saveString );

        // Reusing the existing entry keeps its index and bar instead of adding a second one with
        // the same name.
        if ( listbox != null ) {
            listbox.Clear();
            listbox.timestamp = DateTime.Now;
        }
        else {
            listbox = new Listbox();
            listbox.name = filename;
            listbox.timestamp = DateTime.Now;
            listboxes.Add( listbox );
            listboxNames.Add( filename );
        }

        writer.WriteLine( listbox.SaveStats() );
        writer.WriteLine( listbox.SaveRanks() );
        writer.WriteLine( count );
        // Each word goes to the file and to the listbox in the same pass, so the listbox is loaded
        // after saving.
        for ( int i = 0; i < count; i++ ) {
            writer.WriteLine( wordlist[ i ].SaveString() );
            writer.WriteLine( wordlist[ i ].linkedAlphagram.GetSaveString() );
            // Save the word in a constructed listbox
            listbox.Add( wordlist[ i ], true );

            // Yields every 1000 words so the progress dialog can redraw during large saves.
            if ( i % step == 0 ) {
                UpdateProgressDialog( "Saved : " + ( i + 1 ) + " / " + count, 1 * i / (float) count, saveString );
                yield return null;
            }
        }
        listbox.loaded = true;
        writer.Close();
        RemoveDBProgress();
        SyncListboxes();
        yield return null;
    }

    /// <summary>
    /// Loads the listbox if needed, then passes it to wordCrow.ViewListbox and closes this screen.
    /// </summary>
    public IEnumerator LoadAndDisplayCRT( Listbox list) {
        if ( !list.loaded) {
            yield return LoadListboxCRT( list);
        }
        // When loading removed the listbox, this screen stays open with the warning text.
        if ( list.loaded ) {
            wordCrow.ViewListbox( list);
            ShutdownCall();
        }
        yield return null;
    }

    /// <summary>
    /// Reads a listbox file into the listbox: stats, ranks and a count line, then word/alphagram
    /// line pairs until end of file. A missing file removes the entry; a missing folder leaves
    /// loaded false.
    /// </summary>
    public IEnumerator LoadListboxCRT( Listbox list ) {
        warningText.SetText( "" );
        string filename = list.name + ".txt";

        string savepath = Application.persistentDataPath + "/Listboxes/";

        // Check if there are savefiles and load them if they exist
        if ( Directory.Exists( savepath ) ) {
            string filepath = savepath + filename;
            // Callers check loaded afterwards, so a removed entry is never used further.
            if ( !File.Exists( filepath ) ) {
                warningText.SetText( "The filepath of this listbox does not seem to exist anymore. Removing it from the list");
                RemoveListbox( list);
            }
            else {
                StreamReader reader = File.OpenText( filepath );
                // Old contents are cleared so a reload does not double the words.
                list.Clear();

                int step = 1000;
                string line = reader.ReadLine();

                // Load the stats and ranks of this listbox
                list.LoadStats( line );
                line = reader.ReadLine();
                list.LoadRanks( line );

                line = reader.ReadLine();
                // count is used only for the progress text; the loop reads pairs until the end of
                // the stream.
                int count = int.Parse( line );

                // Hours since the file was last written, passed to each Add.
                loadingHours = Utility.HoursPassed( DateTime.Now, File.GetLastWriteTime( filepath ) );

                Debug.Log("HOURS L : " + loadingHours);

                int j = 0;

                string loadString = "Loading Listbox " + list.name;
                UpdateProgressDialog( "0 / " + count, 0, loadString );

                // Reads two lines per word; a pair with an empty or missing line (such as a final
                // single line) is skipped.
                while ( !reader.EndOfStream ) {
                    line = reader.ReadLine();
                    string line2 = reader.ReadLine();
                    if ( line != null && line2 != null && line.Length > 0 && line2.Length > 0 ) {
                        list.Add( line, line2, loadingHours);
                    }

                    // j counts pairs read, skipped ones included, and drives the progress yields
                    // every 1000 pairs.
                    j++;

                    if ( j % step == 0 ) {
                        UpdateProgressDialog( "Loaded : " + j + " / " + count, 1 * j / (float) count, loadString );
                        yield return null;
                    }
                }
                // Set only after all pairs are read, so an unfinished read does not mark the
                // listbox loaded.
                list.loaded = true;
                reader.Close();
                RemoveDBProgress();
            }
        }
    }

    /// <summary>
    /// Add a words from a wordlist to a listbox.
    /// </summary>
    /// <param name="box"></param>
    /// <param name="words"></param>
    /// <returns></returns>
    public IEnumerator AddToListboxCRT( Listbox box, List<Word> words) {
        // Words can only be added to a listbox whose current contents are in memory, so it is
        // loaded first.
        if ( !box.loaded) {
            yield return LoadListboxCRT( box);
        }
        // When loading removed the listbox, nothing is added or saved.
        if ( box.loaded ) {
            int step = 1000;
            int count = words.Count;

            string addString = "Adding Words To Listbox " + box.name;
            UpdateProgressDialog( "0 / " + count, 0, addString);
            for ( int i = 0; i < count; i++ ) {
                // Adds each word through AddWithCheck, yielding every 1000 words for the progress
                // dialog.
                box.AddWithCheck( words[ i ], true );
                if ( i % step == 0 ) {
                    UpdateProgressDialog( i + " / " + count, 1f * i / count, addString );
                    yield return null;
                }
            }
            // The whole listbox is rewritten afterward, so the file holds the old and the added
            // words.
            yield return SaveListboxCRT( box);
        }
        yield return null;
    }

    /// <summary>
    /// Counts down the delete timer each frame; when it runs out, the delete click count goes back
    /// to 0.
    /// </summary>
    private void Update() {
        if ( deleteClickTimer > 0 ) {
            deleteClickTimer -= Time.deltaTime;
            // Once 1 second passes with no Delete click, the next click counts as the first again.
            if ( deleteClickTimer <= 0 ) {
                deleteClickTimer = 0;
                deleteClicked = 0;
            }
        }
    }
}
