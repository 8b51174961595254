/*
 * Coordinates a set of App panels, shared assets and the active word source, and runs word
 * searches and quiz generation. Start makes sure the three data folders exist and copies persisted
 * data into the temporary cache. It then starts the wordbank and starts and closes each app,
 * registers the apps in an array indexed by the constants below, and leaves only the database
 * manager running. Search coroutines share the searchRunning counter: the database-level search
 * adds one per word list, and each per-list search subtracts one when done. Quiz generation builds
 * the word pool, draws random alphagrams from it, and then opens the quizzer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class WordCrow : MonoBehaviour
{
	/// <summary>
	/// Start calls its StartCall before any app is initialized; loading, saving and choosing the
	/// active database go through it.
	/// </summary>
	public Wordbank wordbank;
	
	[Header("LandingPage")]
	public RectTransform landingPageParent;
	public Button[] landingPageButtons;

	[Header("Apps")]
	public DBManager dbManager;
	public Quizzer quizzer;
	public QuizSettings quizSettings;
	public ProgressDialog progressDialog;
	public WordViewer wordViewer;
	public ListboxManager listboxManager;
	public LostSlotLots lostSlotLots;
	public Chesswords chesswords;
	public Scoresheet scoresheet;
	public WordJudge wordJudge;
	public CrowsNest crowsNest;

	/// <summary>
	/// Indices into the apps array. Start fills the array by these values, not in the order the
	/// apps are initialized, and NUM_APPS must equal the number of entries, because ShutdownApps
	/// calls into every slot.
	/// </summary>
	public const int DB_MANAGER = 0;
	public const int QUIZZER = 1;
	public const int QUIZ_SETTINGS = 2;
	public const int PROGRESS_DIALOG = 3;
	public const int WORD_VIEWER = 4;
	public const int LISTBOX_MANAGER = 5;
	public const int SCORESHEET = 6;
	public const int WORD_JUDGE = 7;
	public const int LOST_SLOT_LOTS = 8;
	public const int CHESSWORDS = 9;
	public const int CROWS_NEST = 10;

	public const int NUM_APPS = 11;
	/// <summary>
	/// Null until Start fills it, so OpenApp(int) and ShutdownApps cannot be used earlier.
	/// </summary>
	private App[] apps;

	[Header("Layers")]
	public RectTransform layerApp;
	public RectTransform layerGames;
	public RectTransform layerFocusedApp;
	public RectTransform layerOverlay;
	public RectTransform layerFocusedOverlay;
	public RectTransform layerDialog;

	[Header("SharedAssets")]
	public Sprite toggleOn;
	public Sprite toggleOff;
	public Sprite correctIcon;
	public Sprite wrongIcon;
	public Sprite skipIcon;
	public GameObject squarePrefab;
	public GameObject dragTilePrefab;
	public GameObject searchFilterPrefab;
	public Sprite[] squareTypes;

	[Header("SharedConstants")]
	public const string SETTINGS_FOLDER = "/Settings/";
	public const string LISTBOXES_FOLDER = "/Listboxes/";
	public const string DATABASES_FOLDER = "/Databases/";
	public const int NUM_DIRECTORIES = 3;
	public const string DBSETTINGS_FILE = "DBSettings";
	public const char TICK_CHAR = 'O';

	[Header("BackupFiles")]
	private List<string> topLevelDirectories;
	
	[HideInInspector]
	public WordDB activeDatabase;
	[HideInInspector]
	public Listbox activeListbox;
	[HideInInspector]
	public Quiz activeQuiz;
	[HideInInspector]
	public List<Word> activeWordList;
	[HideInInspector]
	public List<Word> quizzingWordList;
	[HideInInspector]
	public QuizSettingsProfile activeQuizProfile;

	[Header("User Profile")]
	private float playtime;
	private float sessionTime;

	[HideInInspector]
	public WaitForSeconds halfSecondWait;

	// Start is called before the first frame update
	private void Start()
	{
		halfSecondWait = new WaitForSeconds(0.5f);
		// The folders are created before the backup, so even empty folders are mirrored into the
		// cache.
		InitializeDirectories();
		BackupFiles();

		wordbank.StartCall();

		// Each app is started, shown and then closed, so every panel begins hidden with its
		// reference to this object set.
		InitializeApp(dbManager);
		InitializeApp(quizzer);
		InitializeApp(quizSettings);
		InitializeApp(progressDialog);
		InitializeApp(wordViewer);
		InitializeApp(listboxManager);
		InitializeApp(lostSlotLots);
		InitializeApp(chesswords);
		InitializeApp(wordJudge);
		InitializeApp(scoresheet);
		InitializeApp(crowsNest);

		apps = new App[NUM_APPS];
		apps[DB_MANAGER] = dbManager;
		apps[QUIZZER] = quizzer;
		apps[QUIZ_SETTINGS] = quizSettings;
		apps[PROGRESS_DIALOG] = progressDialog;
		apps[WORD_VIEWER] = wordViewer;
		apps[LISTBOX_MANAGER] = listboxManager;
		apps[SCORESHEET] = scoresheet;
		apps[WORD_JUDGE] = wordJudge;
		apps[LOST_SLOT_LOTS] = lostSlotLots;
		apps[CHESSWORDS] = chesswords;
		apps[CROWS_NEST] = crowsNest;

		// The database manager is the only app reopened after start-up.
		dbManager.StartupCall();

		playtime = 0;
		sessionTime = 0;
	}

	public void InitializeDirectories()
	{
		if(topLevelDirectories == null)
		{
			topLevelDirectories = new List<string>();
		}
		// An existing list with all three paths is reused, while a shorter one is cleared and
		// refilled in the fixed Settings, Listboxes, Databases order.
		if(topLevelDirectories.Count < NUM_DIRECTORIES)
		{
			topLevelDirectories.Clear();
			topLevelDirectories.Add(Application.persistentDataPath + SETTINGS_FOLDER);
			topLevelDirectories.Add(Application.persistentDataPath + LISTBOXES_FOLDER);
			topLevelDirectories.Add(Application.persistentDataPath + DATABASES_FOLDER);
		}
		for(int i = 0; i < NUM_DIRECTORIES; i++)
		{
			if(!System.IO.Directory.Exists(topLevelDirectories[i]))
			{
				// CreateDirectory also creates any missing parent folders.
				System.IO.Directory.CreateDirectory(topLevelDirectories[i]);
			}
		}

	}

	/// <summary>
	/// Walks at most two levels below fromPath. For each top folder it deletes the files in each
	/// subfolder and then the subfolder, and afterwards the top folder's own files and the top
	/// folder. Directory.Delete without the recursive flag needs an empty folder, so this relies on
	/// nothing being nested deeper. Files lying directly in fromPath are left in place.
	/// </summary>
	public void DeleteFiles(string fromPath)
	{
		string[] topLevel = System.IO.Directory.GetDirectories(fromPath);

		for(int i = 0; i < topLevel.Length; i++)
		{
			string[] directories = System.IO.Directory.GetDirectories(topLevel[i]);
			for(int d = 0; d < directories.Length; d++)
			{
				string[] files = System.IO.Directory.GetFiles(directories[d]);
				for(int f = 0; f < files.Length; f++)
				{
					System.IO.File.Delete(files[f]);
				}
				System.IO.Directory.Delete(directories[d]);
			}
			string[] topFiles = System.IO.Directory.GetFiles(topLevel[i]);
			for(int f = 0; f < topFiles.Length; f++)
			{
				System.IO.File.Delete(topFiles[f]);
			}
			System.IO.Directory.Delete(topLevel[i]);
		}
	}

	/// <summary>
	/// Mirrors persistent data into Application.temporaryCachePath; RestoreFiles copies it back the
	/// other way.
	/// </summary>
	public void BackupFiles()
	{
		CopyFiles(Application.persistentDataPath, Application.temporaryCachePath);
	}

	public void RestoreFiles()
	{
		CopyFiles(Application.temporaryCachePath, Application.persistentDataPath);
	}

	public void DeleteFiles()
	{
		DeleteFiles(Application.persistentDataPath);
	}

	public void DeleteBackup()
	{
		DeleteFiles(Application.temporaryCachePath);
	}

	/// <summary>
	/// Copies the same two-level layout that DeleteFiles removes, and creates destination folders
	/// as needed. Each destination path is the source path with fromPath replaced by toPath, so a
	/// Settings file under the persistent path lands under the same Settings name in the cache.
	/// Files are copied line by line with ReadAllLines and WriteAllLines, so only text survives
	/// intact, line endings become the platform's, and existing targets are overwritten. Files
	/// lying directly in fromPath are not copied.
	/// </summary>
	public void CopyFiles(string fromPath, string toPath)
	{

		string[] topLevel = System.IO.Directory.GetDirectories(fromPath);

		for(int i = 0; i < topLevel.Length; i++)
		{
			string topDirPath = topLevel[i].Replace(fromPath, toPath);
			if (!System.IO.Directory.Exists(topDirPath))
			{
				System.IO.Directory.CreateDirectory(topDirPath);
			}

			string[] topFiles = System.IO.Directory.GetFiles(topLevel[i]);
			for(int f = 0; f < topFiles.Length; f++)
			{
				System.IO.File.WriteAllLines(topFiles[f].Replace(fromPath, toPath), System.IO.File.ReadAllLines(topFiles[f]));
			}

			string[] directories = System.IO.Directory.GetDirectories(topLevel[i]);
			for(int d = 0; d < directories.Length; d++)
			{
				string dirPath = directories[d].Replace(fromPath, toPath);
				if (!System.IO.Directory.Exists(dirPath))
				{
					System.IO.Directory.CreateDirectory(dirPath);
				}

				string[] files = System.IO.Directory.GetFiles(directories[d]);
				for(int f = 0; f < files.Length; f++)
				{
					string filePath = files[f].Replace(fromPath, toPath);
					string[] textLines = System.IO.File.ReadAllLines(files[f]);
					System.IO.File.WriteAllLines(filePath, textLines);
				}
			}
		}
	}

	/// <summary>
	/// Order matters: StartCall hands the app this coordinator before StartupCall and ShutdownCall
	/// run, leaving the app initialized but closed.
	/// </summary>
	public void InitializeApp(App app)
	{
		app.StartCall(this);
		app.StartupCall();
		app.ShutdownCall();
	}

	/// <summary>
	/// Closes every registered app, including those that are not open.
	/// </summary>
	public void ShutdownApps()
	{
		for(int i = 0; i < NUM_APPS; i++)
		{
			apps[i].ShutdownCall();
		}
	}

	/// <summary>
	/// A focused open first closes every app, the target included, and then reopens the target on
	/// the focused app layer, or on the focused overlay layer when overlay is true. An unfocused
	/// open leaves the other apps as they are.
	/// </summary>
	public void OpenApp(int code, bool focused = true, bool overlay = false)
	{
		if(focused)
		{
			ShutdownApps();
		}

		apps[code].StartupCall();
		if(overlay)
		{
			apps[code].MoveToLayer(layerFocusedOverlay);
		}
		else
		{
			apps[code].MoveToLayer(layerFocusedApp);
		}
	}

	/// <summary>
	/// Same as the index version, but takes the app directly, so it works for any App reference,
	/// not only one in the array.
	/// </summary>
	public void OpenApp(App app, bool focused = true, bool overlay = false)
	{
		if(focused)
		{
			ShutdownApps();
		}

		app.StartupCall();
		if(overlay)
		{
			app.MoveToLayer(layerFocusedOverlay);
		}
		else
		{
			app.MoveToLayer(layerFocusedApp);
		}
	}

	#region Generic Functions

	public void LoadDB(int dbIndex)
	{
		StartCoroutine(LoadDBCRT(dbIndex));
	}

	/// <summary>
	/// Waits for the wordbank to load the database. It makes the loaded database active only if
	/// none is active yet, so loading a second database keeps the current one selected.
	/// </summary>
	public IEnumerator LoadDBCRT(int dbIndex)
	{
		yield return wordbank.LoadDatabase(dbIndex);
		if(activeDatabase == null)
		{
			activeDatabase = wordbank.GetDatabase(dbIndex);
			activeDatabase.active = true;
		}
		dbManager.SyncDBList();
	}

	/// <summary>
	/// Clears the old database's active flag first, so at most one database is flagged through this
	/// path; a negative index leaves no database active. The active listbox is cleared in every
	/// case.
	/// </summary>
	public void SetActiveDB(int dbIndex)
	{
		if(activeDatabase != null)
		{
			activeDatabase.active = false;
		}

		if(dbIndex < 0)
		{
			activeDatabase = null;
		}
		else
		{
			activeDatabase = wordbank.GetDatabase(dbIndex);
			activeDatabase.active = true;
		}
		dbManager.SyncDBList();
		activeListbox = null;
	}

	/// <summary>
	/// Reference form of the index version above; null clears the active database.
	/// </summary>
	public void SetActiveDB(WordDB db)
	{
		if(activeDatabase != null)
		{
			activeDatabase.active = false;
		}

		if(db == null)
		{
			activeDatabase = null;
		}
		else
		{
			activeDatabase = db;
			activeDatabase.active = true;
		}
		dbManager.SyncDBList();
		activeListbox = null;
	}

	/// <summary>
	/// A non-null box tells the wordbank it is not in use and resyncs the list. Null falls back to
	/// the wordbank's active database through SetActiveDB, which also leaves activeListbox null.
	/// </summary>
	public void SetActiveListbox(Listbox box)
	{
		activeListbox = box;
		if(box != null)
		{
			wordbank.NotUsing();
			dbManager.SyncDBList();
		}
		else
		{
			SetActiveDB(wordbank.GetActiveDB());
		}
	}

	/// <summary>
	/// Opens the database manager without closing other apps, so the view appears over whatever is
	/// running.
	/// </summary>
	public void ViewListbox(Listbox box)
	{
		activeListbox = box;
		if(box != null)
		{
			wordbank.NotUsing();
			dbManager.SyncDBList();
		}
		OpenApp(dbManager, false);
		dbManager.ViewBox(box);
	}

	public void ViewQuiz(Quiz quiz)
	{
		activeQuiz = quiz;
		OpenApp(dbManager, false);
		dbManager.ViewQuiz(quiz);
	}

	/// <summary>
	/// Does nothing without an active quiz; otherwise it closes the database manager and unpauses
	/// the quizzer.
	/// </summary>
	public void ResumeQuiz()
	{
		if(activeQuiz == null)
		{
			return;
		}

		dbManager.ShutdownCall();
		quizzer.Pause(false);
	}

	public void SetActiveWordList(List<Word> list)
	{
		activeWordList = list;
	}

	public void SaveDB()
	{
		StartCoroutine(SaveDBCRT());
	}

	/// <summary>
	/// Needs a non-null activeDatabase, because its name is read for the dialog title before the
	/// save starts. The progress dialog shows 0 and is removed once the wordbank save finishes.
	/// </summary>
	public IEnumerator SaveDBCRT()
	{
		UpdateProgressDialog("Saving...", 0, "Saving Database " + activeDatabase.name);

		yield return wordbank.SaveDatabase(activeDatabase);

		RemoveDBProgress();

		yield return null;
	}

	public void SaveListbox()
	{
		if(activeListbox == null)
		{
			return;
		}
		StartCoroutine(SaveListboxCRT());
	}

	/// <summary>
	/// Needs activeListbox to be non-null, which SaveListbox checks before starting this coroutine.
	/// </summary>
	public IEnumerator SaveListboxCRT()
	{
		UpdateProgressDialog("Saving...", 0, "Saving Listbox " + activeListbox.name);

		yield return listboxManager.SaveListboxCRT(activeListbox);

		RemoveDBProgress();

		yield return null;
	}

	/// <summary>
	/// Picks the source in priority order: the manager's current word list if it is non-empty, else
	/// the active listbox's words, else the active database's full list, filled first by
	/// FindWordsCRT when empty. With neither listbox nor database it ends up empty.
	/// </summary>
	public IEnumerator UpdateActiveWordListCRT(bool refresh = true)
	{
		activeWordList = dbManager.ActiveWordList();
		if(activeWordList == null || activeWordList.Count <= 0)
		{
			activeWordList = new List<Word>();

			if(activeListbox != null)
			{
				activeWordList.AddRange(activeListbox.words);
			}
			else if(activeDatabase != null)
			{
				if(activeDatabase.fullWordList == null || activeDatabase.fullWordList.Count <= 0)
				{
					yield return FindWordsCRT(activeDatabase);
				}
				activeWordList.AddRange(activeDatabase.fullWordList);
			}
		}

		// The quiz pool is created on first use. With refresh it is replaced; without refresh,
		// words left over from earlier draws are kept and the pool is refilled only once it is
		// empty.
		if(quizzingWordList == null)
		{
			quizzingWordList = new List<Word>();
			quizzingWordList.AddRange(activeWordList);
		}
		else
		{
			if(refresh)
			{
				quizzingWordList.Clear();
				quizzingWordList.AddRange(activeWordList);
			}
			else if(quizzingWordList.Count <= 0)
			{
				quizzingWordList.AddRange(activeWordList);
			}
		}

		yield return null;
	}

	#endregion

	#region Quizzer Functions

	public void QuickQuiz()
	{
		GenerateQuiz(null);
	}

	/// <summary>
	/// Defaults to refresh false, so repeated regenerations keep drawing from words not yet used.
	/// </summary>
	public void RegenerateQuiz(bool refresh = false)
	{
		if(activeQuizProfile == null)
		{
			activeQuizProfile = quizSettings.QuickQuiz();
		}
		StartCoroutine(GenerateQuizCRT(refresh));
	}

	/// <summary>
	/// Null selects the quick-quiz profile; the coroutine then runs with refresh true, so the pool
	/// is rebuilt.
	/// </summary>
	public void GenerateQuiz(QuizSettingsProfile prof)
	{
		if(prof == null)
		{
			activeQuizProfile = quizSettings.QuickQuiz();
		}
		else
		{
			activeQuizProfile = prof;
		}
		StartCoroutine(GenerateQuizCRT());
	}

	/// <summary>
	/// Each draw removes the picked word and every other pool word with the same alphagram, so an
	/// alphagram appears at most once per quiz. The dialog updates and yields every 10 questions.
	/// If the pool runs dry, the quiz is shortened. For example, asking for 25 questions from a
	/// pool with 18 distinct alphagrams gives 18 questions, one progress update at 10, and a final
	/// 18 / 18.
	/// </summary>
	public IEnumerator GenerateQuizCRT(bool refresh = true)
	{
		string quizString = "Generating Quiz...";

		activeQuiz = new Quiz();
		int numQ = activeQuizProfile.numQuestions;
		UpdateProgressDialog("0 / " + numQ, 0, quizString);
		int count = 0;
		int steps = 10;

		yield return UpdateActiveWordListCRT(refresh);
		while(count < numQ)
		{
			if(quizzingWordList.Count > 0)
			{
				// The integer Random.Range excludes its upper bound, so index is always a valid
				// position.
				int index = Random.Range(0, quizzingWordList.Count);
				Word word = quizzingWordList[index];
				quizzingWordList.RemoveAt(index);
				string alpha = word.alphagram;
				quizzingWordList.RemoveAll(w => w.alphagram == alpha);
				Alphagram question = word.linkedAlphagram;
				activeQuiz.AddQuestion(question);
				count++;
				if(count % steps == 0)
				{
					UpdateProgressDialog(count + " / " + numQ, 1f * count / numQ, quizString);
					yield return null;
				}
			}
			else
			{
				activeQuiz.numQuestions = activeQuiz.questions.Count;
				numQ = activeQuiz.numQuestions;
				break;
			}
		}
		// The bar is held at 0.99 for half a second before the quizzer replaces the dialog.
		UpdateProgressDialog(count + " / " + numQ, 0.99f, quizString);

		yield return halfSecondWait;

		OpenApp(quizzer, true);
		quizzer.RunQuiz(activeQuiz, activeQuizProfile);
		yield return null;
	}

	/// <summary>
	/// Clears searchResults first. With no groups and a filled full list, it just copies that list.
	/// Otherwise it narrows each group's validLengths and then starts one per-list search for every
	/// word list in the database.
	/// </summary>
	public IEnumerator FindWordsCRT(WordDB db, List<Word> searchResults,
		List<SearchFilterGroup> groups)
	{
		searchResults.Clear();

		if(groups == null && db.fullWordList.Count > 0)
		{
			searchResults.AddRange(db.fullWordList);
			yield return null;
			yield return null;
			yield break;
		}

		searchRunning = 0;

		if(groups != null)
		{
			for(int i = 0; i < groups.Count; i++)
			{
				SearchFilterGroup group = groups[i];
	
				// Narrowing starts from the database's lengths and is appended to whatever the
				// group already holds.
				group.validLengths.AddRange(db.lengths);

				for(int f = 0; f < group.filters.Count; f++)
				{
					SearchFilter filter = group.filters[f];
					SearchFilterCommand command = filter.command;

					switch(command)
					{
						// Only positive filters narrow lengths, because a negated filter can match
						// words of any length. Anagram fixes the length to the input's. Subanagram
						// drops lengths longer than the input, and Contains drops lengths shorter
						// than it.
						case SearchFilterCommand.Anagram:
							if(!filter.not)
							{
								group.validLengths.Clear();
								group.validLengths.Add(filter.input.Length);
							}
							break;
						case SearchFilterCommand.Subanagram:
							int maxlength = filter.input.Length;
							if(!filter.not)
							{
								for(int le = 0; le < group.validLengths.Count; le++)
								{
									if(group.validLengths[le] > maxlength)
									{
										group.validLengths.RemoveAt(le);
										le--;
									}
								}
							}
							break;
						case SearchFilterCommand.Pattern:
							// PreparePatternMatch sets minLength and maxLength. A negative
							// maxLength means an open-ended pattern, so only lengths below
							// minLength are dropped; otherwise the length is fixed at minLength.
							Utility.PreparePatternMatch(filter);

							if(!filter.not)
							{
								if(filter.maxLength < 0)
								{
									for(int le = 1; le < filter.minLength; le++)
									{
										int index = group.validLengths.IndexOf(le);
										if(index >= 0)
										{
											group.validLengths.RemoveAt(index);
										}
									}
								}
								else
								{
									group.validLengths.Clear();
									group.validLengths.Add(filter.minLength);
								}
							}
							break;
						// Removing at le and stepping le back keeps the scan from skipping the
						// next entry. For example, with lengths 2 to 15, More 6 leaves 7 to 15,
						// while a negated More 6 leaves 2 to 6.
						case SearchFilterCommand.Length:
							int length = filter.firstNumber;
							switch(filter.opcode)
							{
								case SearchFilterOperator.LessEqual:
									for(int le = 0; le < group.validLengths.Count; le++)
									{
										if(filter.not)
										{
											if(group.validLengths[le] <= length)
											{
												group.validLengths.RemoveAt(le);
												le--;
											}
										}
										else
										{
											if(group.validLengths[le] > length)
											{
												group.validLengths.RemoveAt(le);
												le--;
											}
										}
									}
									break;
								case SearchFilterOperator.Less:
									for(int le = 0; le < group.validLengths.Count; le++)
									{
										if(filter.not)
										{
											if(group.validLengths[le] < length)
											{
												group.validLengths.RemoveAt(le);
												le--;
											}
										}
										else
										{
											if(group.validLengths[le] >= length)
											{
												group.validLengths.RemoveAt(le);
												le--;
											}
										}
									}
									break;
								case SearchFilterOperator.MoreEqual:
									for(int le = 0; le < group.validLengths.Count; le++)
									{
										if(filter.not)
										{
											if(group.validLengths[le] >= length)
											{
												group.validLengths.RemoveAt(le);
												le--;
											}
										}
										else
										{
											if(group.validLengths[le] < length)
											{
												group.validLengths.RemoveAt(le);
												le--;
											}
										}
									}
									break;
								case SearchFilterOperator.More:
									for(int le = 0; le < group.validLengths.Count; le++)
									{
										if(filter.not)
										{
											if(group.validLengths[le] > length)
											{
												group.validLengths.RemoveAt(le);
												le--;
											}
										}
										else
										{
											if(group.validLengths[le] <= length)
											{
												group.validLengths.RemoveAt(le);
												le--;
											}
										}
									}
									break;
								case SearchFilterOperator.Equal:
									if(!filter.not)
									{
										group.validLengths.Clear();
										group.validLengths.Add(filter.firstNumber);
									}
									else
									{
										group.validLengths.Remove(filter.firstNumber);
									}
									break;
								case SearchFilterOperator.Range:
									for(int le = 0; le < group.validLengths.Count; le++)
									{
										if(filter.not)
										{
											if(group.validLengths[le] >= filter.firstNumber &&
												group.validLengths[le] <= filter.secondNumber)
											{
												group.validLengths.RemoveAt(le);
												le--;
											}
										}
										else
										{
											if(group.validLengths[le] < filter.firstNumber ||
												group.validLengths[le] > filter.secondNumber)
											{
												group.validLengths.RemoveAt(le);
												le--;
											}
										}
									}
									break;
							}
							break;
						case SearchFilterCommand.Contains:
							int maxLength = filter.input.Length;
							if(!filter.not)
							{
								for(int le = 0; le < group.validLengths.Count; le++)
								{
									if(group.validLengths[le] < maxLength)
									{
										group.validLengths.RemoveAt(le);
										le--;
									}
								}
							}
							break;
					}
				}
			}
		}

		// searchRunning is raised by a list's count before that list's searches start, and this
		// loop yields once per list group. StartCoroutine runs each per-list search straight up to
		// its single yield, which comes after its decrement, so the filtering runs inside these
		// calls and the wait below mostly ends at once.
		for(int i = 0; i < db.lists.Count; i++)
		{
			List<Wordlist> lists = db.lists[i].lists;
			searchRunning += lists.Count;
			for(int l = 0; l < lists.Count; l++)
			{
				StartCoroutine(FindWordsCRT(lists[l].words, searchResults, groups,
					lists[l].length));
			}
			yield return null;
		}
		while(searchRunning > 0)
		{
			yield return null;
		}
		yield return null;
	}

	/// <summary>
	/// Groups are combined with OR and the filters in a group with AND: a word is added once, at
	/// the first group whose filters all pass. With a positive length, groups whose validLengths
	/// lack that length are skipped for this list, and if none remain, nothing from the list is
	/// added.
	/// </summary>
	public IEnumerator FindWordsCRT(List<Word> searchList, List<Word> resultsList,
		List<SearchFilterGroup> groups, int length = -1)
	{
		if(groups == null || groups.Count <= 0)
		{
			resultsList.AddRange(searchList);
		}
		else
		{
			List<SearchFilterGroup> localGroups = new List<SearchFilterGroup>();
			localGroups.AddRange(groups);

			if(length > 0)
			{
				for(int g = 0; g < localGroups.Count; g++)
				{
					if(!localGroups[g].validLengths.Contains(length))
					{
						localGroups.RemoveAt(g);
						g--;
					}
				}
			}

			for(int i = 0; i < searchList.Count; i++)
			{
				Word word = searchList[i];

				for(int g = 0; g < localGroups.Count; g++)
				{
					SearchFilterGroup group = localGroups[g];
					bool valid = true;

					for(int f = 0; f < group.filters.Count; f++)
					{
						SearchFilter filter = group.filters[f];
						// Filters that test text set valid directly. Numeric filters put a value
						// in parsing for the operator comparison below, and -1 means there is no
						// comparison.
						int parsing = -1;

						switch(filter.command)
						{
							case SearchFilterCommand.Anagram:
								if(word.alphagram != filter.input)
								{
									valid = false;
								}
								break;
							case SearchFilterCommand.Subanagram:
								valid = Utility.Contains(filter.input, word.word);
								break;
							case SearchFilterCommand.Pattern:
								valid = Utility.PatternMatch(filter, word.word);
								break;
							case SearchFilterCommand.Contains:
								valid = Utility.Contains(word.word, filter.input);
								break;
							case SearchFilterCommand.Length:
								parsing = word.word.Length;
								break;
							case SearchFilterCommand.Value:
								if(word.value <= 0)
								{
									// Computes the word value lazily and stores it on the word, so
									// later searches reuse it.
									word.value = Utility.EnglishScrabbleWordValue(word);
								}
								parsing = word.value;
								break;
							case SearchFilterCommand.NumAnagrams:
								parsing = word.linkedAlphagram.number;
								break;
							case SearchFilterCommand.Vowels:
								parsing = Utility.NumberOfVowels(word.word);
								break;
							case SearchFilterCommand.Consonants:
								parsing = Utility.NumberOfConsonants(word.word);
								break;
							case SearchFilterCommand.LightConsonants:
								parsing = Utility.NumberOfLightConsonants(word.word);
								break;
							case SearchFilterCommand.HeavyConsonants:
								parsing = Utility.NumberOfHeavyConsonants(word.word);
								break;
							case SearchFilterCommand.Order:
								parsing = word.order;
								break;
							case SearchFilterCommand.FrontHook:
								valid = Utility.Contains(word.front, filter.input);
								break;
							case SearchFilterCommand.BackHook:
								valid = Utility.Contains(word.back, filter.input);
								break;
							case SearchFilterCommand.FrontInner:
								// A non-empty input asks for words with removeFront set, and an
								// empty input asks for words without it; BackInner does the same
								// for removeBack.
								if(filter.input.Length > 0 && word.removeFront)
								{
									valid = true;
								}
								else if(filter.input.Length <= 0 && !word.removeFront)
								{
									valid = true;
								}
								else
								{
									valid = false;
								}
								break;
							case SearchFilterCommand.BackInner:
								if(filter.input.Length > 0 && word.removeBack)
								{
									valid = true;
								}
								else if(filter.input.Length <= 0 && !word.removeBack)
								{
									valid = true;
								}
								else
								{
									valid = false;
								}
								break;
							case SearchFilterCommand.Seen:
								parsing = word.quizzed;
								break;
							case SearchFilterCommand.Right:
								parsing = word.correct;
								break;
							case SearchFilterCommand.Wrong:
								parsing = word.wrong;
								break;
							case SearchFilterCommand.Score:
								parsing = word.score;
								break;
							case SearchFilterCommand.Rank:
								parsing = word.rank;
								break;
							case SearchFilterCommand.Last:
								valid = word.lastString.Contains(filter.input);
								break;
							case SearchFilterCommand.Definition:
								valid = word.definition.Contains(filter.input);
								break;
							case SearchFilterCommand.Tag:
								valid = word.tags.Contains(filter.input);
								break;
						}

						// A negative value skips the comparison and leaves valid as it was. For
						// example, Length LessEqual 5 on a five-letter word gives 5 <= 5, which
						// passes.
						if(parsing >= 0)
						{
							valid = false;
							switch(filter.opcode)
							{
								case SearchFilterOperator.Equal:
									if(parsing == filter.firstNumber)
									{
										valid = true;
									}
									break;
								case SearchFilterOperator.Less:
									if(parsing < filter.firstNumber)
									{
										valid = true;
									}
									break;
								case SearchFilterOperator.LessEqual:
									if(parsing <= filter.firstNumber)
									{
										valid = true;
									}
									break;
								case SearchFilterOperator.More:
									if(parsing > filter.firstNumber)
									{
										valid = true;
									}
									break;
								case SearchFilterOperator.MoreEqual:
									if(parsing >= filter.firstNumber)
									{
										valid = true;
									}
									break;
								case SearchFilterOperator.Range:
									if(parsing >= filter.firstNumber &&
										parsing <= filter.secondNumber)
									{
										valid = true;
									}
									break;
							}
						}
						// Negation is applied after the test, so a negated numeric filter passes
						// exactly the words the comparison rejects.
						if(filter.not)
						{
							valid = !valid;
						}

						if(!valid)
						{
							break;
						}
					}

					if(valid)
					{
						resultsList.Add(word);
						break;
					}
				}
			}
		}

		// Decremented before the single yield, which pairs it with the increment made by the
		// caller.
		searchRunning--;
		yield return null;
	}

	public bool ListboxAddRedundancy(Listbox box)
	{
		return dbManager.ListboxAddRedundancy(box);
	}

	/// <summary>
	/// Fills db.fullWordList in place from every word list, with no filtering, and returns after
	/// two frames when the list is already filled. It shares searchRunning with the other database
	/// search, and each resets the counter to zero.
	/// </summary>
	public IEnumerator FindWordsCRT(WordDB db)
	{
		if(db.fullWordList.Count > 0)
		{
			yield return null;
			yield return null;
			yield break;
		}

		searchRunning = 0;
		for(int i = 0; i < db.lists.Count; i++)
		{
			List<Wordlist> lists = db.lists[i].lists;
			searchRunning += lists.Count;
			for (int l = 0; l < lists.Count; l++)
			{
				StartCoroutine(FindWordsCRT(lists[l].words, db.fullWordList, null,
					lists[l].length));
			}
			yield return null;
		}
		while(searchRunning > 0)
		{
			yield return null;
		}
		yield return null;
	}
	#endregion

	#region Internal-Use Only Functions
	/// <summary>
	/// The active database takes precedence; the listbox is consulted only when no database is
	/// active. Null or empty strings, or no source at all, give false.
	/// </summary>
	public bool CheckWord(string str)
	{
		if(activeDatabase != null)
		{
			if(str != null && str.Length > 0)
			{
				if(activeDatabase.FindWord(str) != null)
				{
					return true;
				}
			}
		}
		else if(activeListbox != null)
		{
			if(str != null && str.Length > 0)
			{
				if(activeListbox.FindWord(str) != null)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// All non-empty entries must be found. Null and empty entries are skipped, so an array holding
	/// nothing else passes whenever a source exists; with no source the result is false.
	/// </summary>
	public bool CheckWord(string[] splits)
	{
		if(activeDatabase != null)
		{
			for(int i = 0; i < splits.Length; i++)
			{
				if(splits[i] != null && splits[i].Length > 0)
				{
					if(activeDatabase.FindWord(splits[i]) == null)
					{
						return false;
					}
				}
			}
			return true;
		}
		else if(activeListbox != null)
		{
			for(int i = 0; i < splits.Length; i++)
			{
				if(splits[i] != null && splits[i].Length > 0)
				{
					if(activeListbox.FindWord(splits[i]) == null)
					{
						return false;
					}
				}
			}
			return true;
		}
		return false;
	}

	public void UpdateProgressDialog(string statusText, float perc, string title = "Generating Database...")
	{
		progressDialog.UpdateProgressDialog(statusText, perc, title);
	}

	public void RemoveDBProgress()
	{
		progressDialog.RemoveDBProgress();
	}

	public void DisplayWord(Word word, bool editAllowed)
	{
		wordViewer.DisplayWord(word, editAllowed);
	}

	/// <summary>
	/// Opens the listbox manager on the focused overlay layer without closing other apps; the word
	/// list, possibly null, is passed to it as is.
	/// </summary>
	public void ManageListboxes(List<Word> wordList = null)
	{
		listboxManager.StartupCall(wordList);
		listboxManager.MoveToLayer(layerFocusedOverlay);
	}

	/// <summary>
	/// Count of per-list searches still pending; the database-level searches wait until it reaches
	/// zero.
	/// </summary>
	[HideInInspector]
	public int searchRunning;

	#endregion

	private void Update()
	{
		playtime += Time.deltaTime;
		sessionTime += Time.deltaTime;
	}
}
