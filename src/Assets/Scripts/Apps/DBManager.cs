/*
 * Shows the wordbank's databases as a column of clickable bars, next to the words of the active
 * source. The active listbox takes priority, then the active database, otherwise an empty list.
 * StartCall measures and hides the DBBar template. SyncDBList then clones it only when there are
 * more databases than bars, and reuses or hides bars as the count changes. A bar click loads a
 * database, or makes it active if it is already loaded. What is shown is kept in shownWords, so
 * ActiveWordList and the Listboxes button pass on exactly the displayed words. ViewQuiz reuses the
 * same view and reveals Resume.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DBManager : App
{
    /// <summary>
    /// Bar colours: green for the active database, red for every other one.
    /// </summary>
    public static Color YES_BUTTON = new Color(0.4f, 0.9f, 0.4f);
    public static Color NO_BUTTON = new Color(0.9f, 0.4f, 0.4f);
    /// <summary>
    /// ShowWords prints at most this many words. For example, 250 words print the first 100
    /// followed by "...", while the title still reports 250.
    /// </summary>
    private const int SHOWN_WORDS = 100;

    private GUIObject dbList, dbBarPrefab, wordList, buttonParent;
    private GameObject resumeButton; // buttons[3] of DBButtons, shown while a quiz is viewed
    private List<GUIObject> dbBars;
    private float dbBarHeight;

    /// <summary>
    /// This is a copy made in ShowWords, so later changes to the source list do not alter it.
    /// </summary>
    private List<Word> shownWords; // Words of the active source
    private Listbox shownListbox;

    public override void StartCall(WordCrow wc)
    {
        dbBars = new List<GUIObject>();
        shownWords = new List<Word>();
        base.StartCall(wc);

        dbBarHeight = dbBarPrefab.rects[0].sizeDelta.y;
        // Only clones are ever shown; the template stays hidden.
        dbBarPrefab.Active(false);
    }

    public override void StartupCall()
    {
        base.StartupCall();
        SyncDBList();
    }

    /// <summary>
    /// Shows each database of the wordbank and whether it is active, and the words of the active source.
    /// </summary>
    public void SyncDBList()
    {
        List<WordDB> dbs = wordCrow.wordbank.databases;
        for (int i = 0; i < dbs.Count; i++)
        {
            if (i >= dbBars.Count)
            {
                // Clones go into the list's content rect. New bars are made only past the existing
                // count.
                GUIObject bar = Instantiate(dbBarPrefab.gameObject, dbList.rects[1]).GetComponent<GUIObject>();
                // ind copies i so each listener keeps its own index; the for-loop variable is
                // shared by all closures.
                int ind = i;
                bar.buttons[0].onClick.AddListener(() => { DBBarClicked(ind); });
                dbBars.Add(bar);
            }
            dbBars[i].Active(true);
            // Bars stack downward by the template height. With 40-high bars they sit at y 0, -40,
            // -80 and so on.
            dbBars[i].rects[0].anchoredPosition = new Vector2(0, -dbBarHeight * i);
            dbBars[i].texts[0].SetText(dbs[i].name);
            // A database with any lists counts as loaded. The text is "Active" if it is active,
            // otherwise "Loaded" or "Not loaded".
            dbBars[i].texts[1].SetText(dbs[i].active ? "Active" : dbs[i].lists.Count > 0 ? "Loaded" : "Not loaded");
            dbBars[i].images[0].color = dbs[i].active ? YES_BUTTON : NO_BUTTON;
        }
        // Leftover bars are hidden, not destroyed, so a later sync can reuse them.
        for (int i = dbs.Count; i < dbBars.Count; i++)
            dbBars[i].Active(false);

        if (wordCrow.activeListbox != null)
            ViewBox(wordCrow.activeListbox);
        else if (wordCrow.activeDatabase != null)
            wordCrow.StartCoroutine(ViewDatabaseCRT(wordCrow.activeDatabase));
        else
            ShowWords(new List<Word>(), "No active database", null, false);
    }

    /// <summary>
    /// Loads a database, or makes it active once loaded.
    /// </summary>
    public void DBBarClicked(int ind)
    {
        // "Loaded" means the database has at least one list, the same test SyncDBList uses for its
        // state text.
        if (wordCrow.wordbank.GetDatabase(ind).lists.Count > 0)
            wordCrow.SetActiveDB(ind);
        else
            wordCrow.LoadDB(ind);
    }

    /// <summary>
    /// Shows the database's words, searching for them first if they have not been listed yet.
    /// </summary>
    public IEnumerator ViewDatabaseCRT(WordDB db)
    {
        ShowWords(db.fullWordList, "Database " + db.name, null, false);
        // The known words are shown at once. Only when the list is still empty does this wait for
        // FindWordsCRT and then show it again.
        if (db.fullWordList.Count <= 0)
        {
            yield return wordCrow.FindWordsCRT(db);
            ShowWords(db.fullWordList, "Database " + db.name, null, false);
        }
    }

    public void ViewBox(Listbox box)
    {
        if (box != null)
            ShowWords(box.words, "Listbox " + box.name, box, false);
    }

    public void ViewQuiz(Quiz quiz)
    {
        List<Word> words = new List<Word>();
        for (int i = 0; i < quiz.questions.Count; i++)
            words.AddRange(quiz.questions[i].words);
        ShowWords(words, "Quiz", null, true);
    }

    private void ShowWords(List<Word> words, string title, Listbox box, bool quiz)
    {
        shownWords = new List<Word>(words);
        shownListbox = box;
        // Resume is visible only while a quiz's words are shown.
        resumeButton.SetActive(quiz);

        string str = "";
        for (int i = 0; i < shownWords.Count && i < SHOWN_WORDS; i++)
            str += shownWords[i].word + " ";
        if (shownWords.Count > SHOWN_WORDS)
            str += "...";
        // Example title: a listbox named A with 3 words shows "Listbox A : 3 words".
        wordList.texts[0].SetText(title + " : " + shownWords.Count + " words");
        wordList.texts[1].SetText(str.Trim());
    }

    public List<Word> ActiveWordList()
    {
        return shownWords;
    }

    /// <summary>
    /// True when the words shown are the listbox's own.
    /// </summary>
    public bool ListboxAddRedundancy(Listbox box)
    {
        // This is a reference comparison with the listbox last passed to ShowWords. Databases and
        // quizzes set that to null.
        return box == shownListbox;
    }

    public override void ButtonClicked(string str)
    {
        switch (str)
        {
            case "Listboxes":
                wordCrow.ManageListboxes(shownWords);
                break;
            case "Menu":
                wordCrow.OpenApp(WordCrow.CROWS_NEST);
                break;
            case "SaveActive":
                // A listbox is saved in preference to a database. When neither is active, nothing
                // happens.
                if (wordCrow.activeListbox != null)
                    wordCrow.SaveListbox();
                else if (wordCrow.activeDatabase != null)
                    wordCrow.SaveDB();
                break;
            case "Resume":
                wordCrow.ResumeQuiz();
                break;
        }
    }

    public override void AssignObjects()
    {
        for (int i = 0; i < objects.Count; i++)
        {
            GUIObject obj = objects[i];
            switch (obj.name)
            {
                case "DBList":
                    dbList = obj;
                    break;
                case "DBBar":
                    dbBarPrefab = obj;
                    break;
                case "WordList":
                    wordList = obj;
                    break;
                case "DBButtons":
                    buttonParent = obj;
                    buttonParent.SendClicksTo(this);
                    // buttons[3] is Resume in the order the scene gives the DBButtons buttons.
                    resumeButton = buttonParent.buttons[3].gameObject;
                    break;
            }
        }
    }
}
