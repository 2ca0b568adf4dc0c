using UnityEngine;
using System;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
#if UNITY_EDITOR
using UnityEditor;
#endif

public class TextController : MonoBehaviour
{

    public Text textField;
    public Text selectedField;
    public ArrayItem[,] array = new ArrayItem[maxrowlen, maxrowlen];
    private const int maxrowlen = 36;
    public int xmin = 0;
    public int ymin = 0;
    private int xmax = 2;
    private int ymax = 2;
    public int xzoom = 2;
    public int yzoom = 2;
    private const int mindx = 2;
    private const int mindy = 2;
    ArrayItem lastTarget = null;
    List<ArrayItem> wanted = new List<ArrayItem>();
    public List<string> wantedKeys;
    List<ArrayItem> found = new List<ArrayItem>();
    public Text wantedField;
    public Text counterField;
    public int maxWanted = 4;
    public Text winText;
    private bool won = false;
    private bool wonOn = false;
    public GameObject winShade;
    public float winTextRepeatTimer = 0.2f;
    private bool isLoading;
    public Text timerText;
    public Text mapLoadingText;
    private int maxLoad = 12;
    public float loadingRepeatTimer = 0.2f;
    private float timer = 0;
    private bool takeTime = true;
    public float loadingRepeatTimerMap = 0.15f;
    private bool isLoadingMap;
    public int maxLives = 4;
    private int currentLives = 4;
    public Text counterLivesField;
    private bool lost = false;
    private bool lostOn = false;
    public Text targetInfoName;
    public Text targetInfoJob;
    public Text highscoreField;
    private float highscore;
    private string highscorekey = "highscore";
    private bool Rave = false;
    private string ravePre = "<color=";
    private string ravePrePost = ">";
    private string ravePost = "</color>";
    public float ravePartyRepeat = 0.2f;
    private float raveTimer = 0f;
    public Text[] raveFields;
    public List<string> raveColors;
    public List<string> origStrings;
    public AudioSource musicSource;
    public AudioSource soundSource;
    public AudioClip MainTheme;
    public AudioClip RaveTheme;
    public AudioClip LoadingSound;
    public AudioClip OnFoundSound;
    public AudioClip OnFoundFailSound;
    public AudioClip OnClickSound;
    public AudioClip OnWinSound;
    public AudioClip OnLossSound;

    void Start() {
        ArrayItem.SetupGenerated();
        lastTarget = null;
        textField.text = "";
        selectedField.text = "";
        found = new List<ArrayItem>();
        won = false;
        wonOn = false;
        winText.text = "";
        winShade.SetActive(false);
        xmin = 0;
        ymin = 0;
        CancelInvoke();
        isLoading = false;
        StopAllCoroutines();
        timer = 0;
        takeTime = true;
        mapLoadingText.gameObject.SetActive(false);
        lost = false;
        lostOn = false;
        currentLives = maxLives;
        targetInfoName.text = "";
        targetInfoJob.text = "";
        highscore = PlayerPrefs.GetFloat(highscorekey);
        if (highscore <= 0) highscore = 1000;
        var t = TimeSpan.FromSeconds(highscore);
        highscoreField.text = t.ToString(@"mm\:ss");
        foreach (var raveField in raveFields) {
            origStrings.Add(raveField.text);
        }

        isLoading = true;
        isLoadingMap = true;
        mapLoadingText.gameObject.SetActive(true);
        StartCoroutine(Loading());
        StartCoroutine(LoadingMap());
    }
    void SetupMap() {
        wantedKeys = ArrayItem.Generated.Select(g => g.key).ToList();
        wanted = new List<ArrayItem>();
        foreach (var key in wantedKeys) {
            wanted.Add(ArrayItem.GetGenerated(key));
        }
        if (wanted.Count > maxWanted) {
            System.Random r = new System.Random();
            //shuffle
            var wantedTemp = new List<ArrayItem>();
            for (int i = 0; i < maxWanted; i++) {
                var toTake = r.Next(0, wanted.Count);
                wantedTemp.Add(wanted[toTake]);
                wanted.RemoveAt(toTake);
            }
            wanted = wantedTemp;
        }
        counterField.text = "";
        foreach (var w in wanted) {
            counterField.text += "[ ] ";
        }
        counterField.text = counterField.text.TrimEnd(' ');
        counterLivesField.text = "[X] [X] [X] [X]";
    }
    void FixedUpdate() {
        if (Rave) DoRave();
        if (!lost && !won && !isLoadingMap) {
            if (Input.GetKey(KeyCode.W)) {
                ymin--;
            }
            if (Input.GetKey(KeyCode.S)) {
                ymin++;
            }
            if (Input.GetKey(KeyCode.D)) {
                xmin++;
            }
            if (Input.GetKey(KeyCode.A)) {
                xmin--;
            }

            if (xmin < 0) xmin = 0;
            if (ymin < 0) ymin = 0;
            if (xmin + xzoom > array.GetLength(1)) {
                xmin--;
            }
            if (ymin + yzoom > array.GetLength(0)) {
                ymin--;
            }
            
            xmax = xmin + xzoom;
            ymax = ymin + yzoom;
            var fin = "";
            for (int y = ymin; y < ymax; y++) {
                var line = "";
                for (int x = xmin; x < xmax; x++) {
                    if (array != null && array[y, x] != null)
                        line += array[y, x].Get(x, y);
                }

                fin += line + "\n";
            }

            textField.text = fin;
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Q)) {
            Quit();
        }
        if (Input.GetKeyDown(KeyCode.R)) {
            Restart();
        }
        if (Input.GetKeyDown(KeyCode.P)) {
            RaveParty();
        }
        if (!lost && !won) {
            if (takeTime) {
                timer += Time.deltaTime;
                var t = TimeSpan.FromSeconds(timer);
                timerText.text = t.ToString(@"mm\:ss");
            }
            if (Input.GetKeyDown(KeyCode.Mouse0)) {
                if (array == null) return;

                
                float percentX = 0.2653846f;
                float percentY = 0.05982906f;
                float currentX = Screen.width * percentX;
                float currentY = Screen.height * percentY;
                float actualSizeX = Screen.width - 2 * currentX;
                float actualSizeY = Screen.height - 2 * currentY;
                float tempX = (Input.mousePosition.x - currentX) * (maxrowlen / actualSizeX);
                float tempY = (Input.mousePosition.y - currentY) * (maxrowlen / actualSizeY);
                int actualX = (int)tempX;
                int actualY = (int)tempY;
                actualY -= maxrowlen - 1;
                actualY = -actualY;

                
                actualX = actualX + xmin;
                actualY = actualY + ymin;

                print(string.Format("MousePos={0}, actualpos=({1};{2}), temppos=({3};{4}), screensize(w/h)=({5};{6})", Input.mousePosition, actualX, actualY, tempX, tempY, Screen.width, Screen.height));
                if (actualX < 0) actualX = 0;
                if (actualX > array.GetLength(1) - 1) actualX = array.GetLength(1) - 1;
                if (actualY < 0) actualY = 0;
                if (actualY > array.GetLength(0) - 1) actualY = array.GetLength(0) - 1;

                lastTarget = array[actualY, actualX];
                if (lastTarget == null) return;
                selectedField.text = lastTarget.GetFull();
                print("Target key=" + lastTarget.key);
                targetInfoName.text = lastTarget.name + "\n\"" + lastTarget.title + "\"\n" + lastTarget.middleName + " " + lastTarget.surname;
                targetInfoJob.text = lastTarget.occupation;
                if (lastTarget.name == null)
                    targetInfoName.text = "";
                if (wanted.Count > 0 &&
                 lastTarget.key == wanted[0].key &&
                 !isLoading) {
                    found.Add(wanted[0]);
                    wanted.RemoveAt(0);
                    counterField.text = "";
                    foreach (var f in found) {
                        counterField.text += "[X] ";
                    }
                    foreach (var w in wanted) {
                        counterField.text += "[ ] ";
                    }
                    counterField.text = counterField.text.TrimEnd(' ');
                    if (wanted.Count > 0) {
                        soundSource.clip = OnFoundSound;
                        soundSource.Play();
                        isLoading = true;
                        StartCoroutine(Loading());
                    } else {
                        won = true;
                        soundSource.clip = OnWinSound;
                        soundSource.Play();
                    }
                } else if (!MapParser.singleKeys.Contains(lastTarget.key)) {
                    currentLives--;
                    counterLivesField.text = "";
                    for (int i = 0; i < currentLives; i++) {
                        counterLivesField.text += "[X] ";
                    }
                    for (int i = 0; i < maxLives - currentLives; i++) {
                        counterLivesField.text += "[ ] ";
                    }
                    counterLivesField.text = counterLivesField.text.TrimEnd(' ');
                    if (currentLives <= 0) {
                        lost = true;
                    }
                    soundSource.clip = OnFoundFailSound;
                    soundSource.Play();
                } else {
                    soundSource.clip = OnClickSound;
                    soundSource.Play();
                }
            }
        }
        if (won && !wonOn) {
            takeTime = false;
            wonOn = true;
            winShade.SetActive(true);
            if (timer < highscore)
                PlayerPrefs.SetFloat(highscorekey, timer);
            InvokeRepeating("OnWin", winTextRepeatTimer, winTextRepeatTimer);
            soundSource.clip = OnWinSound;
            soundSource.Play();
        }
        if (lost && !lostOn) {
            takeTime = false;
            lostOn = true;
            winShade.SetActive(true);
            InvokeRepeating("OnLost", winTextRepeatTimer, winTextRepeatTimer);
            soundSource.clip = OnLossSound;
            soundSource.Play();
        }
    }

    IEnumerator Loading(int counter = 0) {
        if (counter == 5) {
            soundSource.clip = LoadingSound;
            soundSource.Play();
        }
        yield return new WaitForSeconds(loadingRepeatTimer);
        counter++;
        wantedField.text = "Loading...\n[";
        for (int i = 0; i < counter; i++) {
                wantedField.text += "#";
        }
        for (int i = 0; i < maxLoad - counter; i++) {
                wantedField.text += " ";
        }
        wantedField.text += "]";
        if (counter > maxLoad) {
            isLoading = false;
            wantedField.text = wanted[0].GetFull();
        } else {
            StartCoroutine(Loading(counter));
        }
    }
    IEnumerator LoadingMap(int counter=0) {
        yield return new WaitForSeconds(loadingRepeatTimerMap);
        counter++;
        mapLoadingText.text = "Loading...\n[";
        for (int i = 0; i < counter; i++) {
                mapLoadingText.text += "#";
        }
        for (int i = 0; i < maxLoad - counter; i++) {
                mapLoadingText.text += " ";
        }
        mapLoadingText.text += "]";
        if (counter > maxLoad) {
            isLoadingMap = false;
            array = MapParser.ParseMap("Map1");
            mapLoadingText.gameObject.SetActive(false);
            SetupMap();
        } else {
            StartCoroutine(LoadingMap(counter));
        }
    }
    void OnWin()
    {
        winText.text += "<color=#00FF00>YOU WIN</color> ";
    }
    void OnLost() {
        winText.text += "<color=#FF0000>YOU LOSE</color> ";
    }
    public void Quit()
    {
        #if UNITY_EDITOR
            EditorApplication.isPlaying = false;
        #endif
    }
    public void Restart()
    {
        Start();
    }
    public void RaveParty()
    {
        print("TIME TO RAAAVE!");
        Rave = !Rave;
        if (!Rave) {
            int i = 0;
            foreach (var raveField in raveFields) {
                raveField.text = origStrings[i];
                i++;
            }
            musicSource.clip = MainTheme;
            musicSource.Play();
        } else {
            musicSource.clip = RaveTheme;
            musicSource.Play();
        }
    }
    public void DoRave() {
        if (raveTimer + Time.deltaTime < ravePartyRepeat) {
            raveTimer += Time.deltaTime;
        } else {
            raveTimer = 0;
            System.Random r = new System.Random();
            int i = 0;
            foreach (var raveField in raveFields) {
                var toTake = r.Next(0, raveColors.Count + i) % raveColors.Count;
                string randomColor = raveColors[toTake];
                string tPre = ravePre + randomColor + ravePrePost;
                raveField.text = origStrings[i];
                raveField.text = raveField.text.Insert(0, tPre);
                raveField.text = raveField.text.Insert(raveField.text.Length, ravePost);
                i++;
            }
        }
    }

    public static void Print(string val) {
        print(val);
    }
}
