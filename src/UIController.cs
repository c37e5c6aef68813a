/*
 * Runs the game's panels, round state, score, lives and timer through a static instance that
 * fruit, bombs and AudioContrroller read. The mode buttons and the restart path all start a round
 * through ResetGameplayData, which shows the gameplay panel, enables the blade and starts the
 * spawn coroutine on this component. GameOver undoes that and shows the restart panel 2 seconds
 * later. Score and high score persist in PlayerPrefs under "score" and "highscore".
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Firebase.RemoteConfig;
using Firebase.Messaging;

public class UIController : MonoBehaviour
{
    public static UIController instance;
    [Header("_____Panel Object_______")]
    public GameObject pausePanel;
    public GameObject gameoverPanel;
    public GameObject Gameplaypanel;
    public GameObject Gameoverpanel;
    public GameObject HomePanel;
    public GameObject restartPanel;
    public GameObject updatePanel;

    [Header("_____Text Object________")]
    public Text Gameplay_ScoreValueText;
    public Text RestartPanel_ScoreValueText;
    public Text GamePlayPanel_HighScoreText;
    public Text GameplayPanel_TimerValuetext;
    [Header("_____Health Object_______")]
    public int Life;
    /// <summary>
    /// Fruit adds and removes 1 around each slice, and ComboPack removes 1 more a frame later, so
    /// each slice lowers it by one overall.
    /// </summary>
    public int _isColideWith;
    public static int highscore;
    public static int score;

    [Header("_____Gameplay Object______")]
    public GameObject Fruitspawner;
    public GameObject background;
    public GameObject Blade;
    public GameObject soundButton;
    public GameObject vibrateButton;
    public GameObject BackGroundAudioButton;
    public GameObject GameplayAudioButton;

    [Header("_____Bool Object__________")]
    public bool _isGameover;
    public bool _isGameStart;
    /// <summary>
    /// AudioContrroller plays clips only while this is false. While it is true, the two audio
    /// buttons are hidden.
    /// </summary>
    public bool _isSoundOn;
    public bool _isVibrate;
    public bool _isGamePause;
    
    /// <summary>
    /// ResetGameplayData sets this to 20 every round, so 300 applies only before the first round.
    /// </summary>
    public float timeLeft = 300;

    private void Awake() {
        if (instance == null) {
            instance = this;
        }
    }

    void Start()
    {

        if (!_isSoundOn) {
            BackGroundAudioButton.SetActive(true);
            GameplayAudioButton.SetActive(true);
        }
        if (_isSoundOn)
        {
            BackGroundAudioButton.SetActive(false);
            GameplayAudioButton.SetActive(false);
        }
        setScoreAndhighScore();
    }

    void Update()
    {
        if (_isGameStart && gameController.instance.Mode == GamePlayMode.Timer && _isGamePause==false) {
            // Example: a round starting at 20 counts down per frame, and 12.6 seconds shows as 13.
            if (timeLeft >= 0 && !instance._isGameover) {
                 timeLeft -= Time.deltaTime;
                GameplayPanel_TimerValuetext.text = string.Empty + Mathf.Round(timeLeft);
            }
            else { SetTimerValue(0); }
          
            // A value below 0 is reset to 0 on the next frame, so this catches only the frame on
            // which the countdown crosses zero.
            if (timeLeft < 0 && !instance._isGameover)
 {
                GameOver();
            }
        }
       
    }

    /// <summary>
    /// Setting _isGameover also makes every live Fruit and bomb destroy itself on its next Update.
    /// </summary>
    public void GameOver() {
        instance._isGameover = true;
        instance._isGameStart = false;
        instance.Gameplaypanel.transform.Find("ParentGameObject/PauseButton").GetComponent<Button>().interactable = false;
        FruitSpawner.instance.isSpawnFruit = false;
        instance.Fruitspawner.SetActive(false);
        instance.Gameoverpanel.SetActive(true);
        instance.Blade.SetActive(false);
        instance.Invoke("EnableRestartPanel", 2f);

        AudioContrroller.instance.PlayAudioClip(AudioContrroller.instance.audioClip[0]);
    }

    /// <summary>
    /// Shows the timer or the hearts for the current Mode. It resets the timer to 20, lives to 3
    /// and the shown score to 0.
    /// </summary>
    public void ResetGameplayData()
    {
        HomePanel.SetActive(false);
        restartPanel.SetActive(false);
        gameoverPanel.SetActive(false);
        pausePanel.SetActive(false);
        Gameplaypanel.SetActive(true);
        _isGameStart = true;
        _isGameover = false;
        Fruitspawner.SetActive(true);
        FruitSpawner.instance.isSpawnFruit = true;
        // The coroutine belongs to this component, so deactivating the spawner object does not
        // stop it; only the flag does.
        StartCoroutine(FruitSpawner.instance.SpawnFruits());

        if (gameController.instance.Mode == GamePlayMode.Timer)
        {
            Gameplaypanel.transform.Find("ParentGameObject/Timer").gameObject.SetActive(true);
            Gameplaypanel.transform.Find("ParentGameObject/HeartGameObject").gameObject.SetActive(false);
            gameController.instance.Mode = GamePlayMode.Timer;
        }
        else if (gameController.instance.Mode == GamePlayMode.Classic)
        {
            Gameplaypanel.transform.Find("ParentGameObject/Timer").gameObject.SetActive(false);
            Gameplaypanel.transform.Find("ParentGameObject/HeartGameObject").gameObject.SetActive(true);
            gameController.instance.Mode = GamePlayMode.Classic ;

        }
        Blade.SetActive(true);
        SetTimerValue(20);
        Life =3;
        SetLife(0);
        setScoreAndhighScore();
        Gameplaypanel.transform.Find("ParentGameObject/PauseButton").GetComponent<Button>().interactable = true;

    }

    /// <summary>
    /// Loads the saved score and high score; a missing key falls back to the static value. It saves
    /// and shows the larger one, e.g. saved 12 and 9 give a high score of 12, then zeroes the round
    /// score.
    /// </summary>
    public void setScoreAndhighScore()
    {

        highscore = PlayerPrefs.GetInt("highscore", highscore);
        score = PlayerPrefs.GetInt("score", score);
        if (score > highscore)
        {
            highscore = score;
            GamePlayPanel_HighScoreText.text = highscore.ToString();
            PlayerPrefs.SetInt("highscore", highscore);
        }
        else if (score <= highscore)
        {
            GamePlayPanel_HighScoreText.text = highscore.ToString();
            PlayerPrefs.SetInt("highscore", highscore);
        }
        score = 0;
        Gameplay_ScoreValueText.text = score.ToString();
        RestartPanel_ScoreValueText.text = score.ToString();

    }


    public void SetTimerValue(int TimerValueToSet)
    {
        timeLeft = TimerValueToSet;
        GameplayPanel_TimerValuetext.text = string.Empty + Mathf.Round(timeLeft);
    }

    /// <summary>
    /// ResetGameplayData lays out the panels for the previous Mode, so the two Find lines redo the
    /// layout after switching to Timer.
    /// </summary>
    public void TimerGameplayBtnClick()
    {
         ResetGameplayData();
         Gameplaypanel.transform.Find("ParentGameObject/Timer").gameObject.SetActive(true);
         Gameplaypanel.transform.Find("ParentGameObject/HeartGameObject").gameObject.SetActive(false);
         gameController.instance.Mode = GamePlayMode.Timer;

        AudioContrroller.instance.PlayAudioClip(AudioContrroller.instance.audioClip[2]);
    }

    /// <summary>
    /// The timer stops through _isGamePause, but fruit already in flight keep moving because the
    /// time scale is untouched.
    /// </summary>
    public void pauseClick() {
        _isGamePause = true;
        FruitSpawner.instance.isSpawnFruit = false;
        pausePanel.SetActive(true);
        Fruitspawner.SetActive(false);
        Blade.SetActive(false);

        AudioContrroller.instance.PlayAudioClip(AudioContrroller.instance.audioClip[2]);
    }
    
    /// <summary>
    /// Setting _isGameover clears live fruit and bombs and stops the timer without scheduling the
    /// restart panel.
    /// </summary>
    public void HomeBtnClick() {
        _isGamePause = false;
        FruitSpawner.instance.isSpawnFruit = false;
        Fruitspawner.SetActive(false);
        Blade.SetActive(false);
        _isGameover = true;
        Gameplaypanel.SetActive(false);
        gameoverPanel.SetActive(false);
        pausePanel.SetActive(false);
        HomePanel.SetActive(true);

        AudioContrroller.instance.PlayAudioClip(AudioContrroller.instance.audioClip[2]);
    }

    
    /// <summary>
    /// Each call starts a new spawn coroutine, so calling it while one is still looping gives two
    /// spawn loops.
    /// </summary>
    public void  PlayBtnClick() {
        _isGamePause = false;
        pausePanel.SetActive(false);
        Fruitspawner.SetActive(true);
        Blade.SetActive(true);
        FruitSpawner.instance.isSpawnFruit = true;
        StartCoroutine(FruitSpawner.instance.SpawnFruits());

        AudioContrroller.instance.PlayAudioClip(AudioContrroller.instance.audioClip[2]);
    }

    /// <summary>
    /// During the 0.2 second delay, live fruit and bombs see _isGameover and destroy themselves
    /// before ResetGameplayData clears the flag.
    /// </summary>
    public void  returnClick() {
        _isGamePause = false;
        instance._isGameover = true;
        Invoke("GameoverPanel_restartButton", 0.2f);

        AudioContrroller.instance.PlayAudioClip(AudioContrroller.instance.audioClip[2]);
    }

    public void GameoverPanel_restartButton()
    {
        ResetGameplayData();

        AudioContrroller.instance.PlayAudioClip(AudioContrroller.instance.audioClip[2]);
    }

    public void ClassicGameplayBtnClick(Image image)
    {
        ResetGameplayData();
        Gameplaypanel.transform.Find("ParentGameObject/Timer").gameObject.SetActive(false);
        Gameplaypanel.transform.Find("ParentGameObject/HeartGameObject").gameObject.SetActive(true);
        gameController.instance.Mode = GamePlayMode.Classic;

        AudioContrroller.instance.PlayAudioClip(AudioContrroller.instance.audioClip[2]);
    }

    /// <summary>
    /// Example: score 9 and high score 9, plus 1, gives 10 for both, and both are saved.
    /// </summary>
    public void SetScore(int ScoreValue)
    {
        score = score + ScoreValue;
        Gameplay_ScoreValueText.text = score.ToString();
        RestartPanel_ScoreValueText.text = score.ToString();
        PlayerPrefs.SetInt("score", score);
        if (score>highscore)
        {
            highscore = score;
            GamePlayPanel_HighScoreText.text = highscore.ToString();
            PlayerPrefs.SetInt("highscore", highscore);
        }

    }

    /// <summary>
    /// Hides all three heart children, then shows the first Life of them, e.g. Life 2 shows
    /// children 0 and 1. GetChild throws if Life is above 3, and a negative Life shows none.
    /// </summary>
    public void SetLife(int LifeValue)
    {

        Life = instance.Life - LifeValue;
        for (var i = 0; i < 3; i++)
        {
            Gameplaypanel.transform.Find("ParentGameObject/HeartGameObject").gameObject.transform.GetChild(i).transform.gameObject.SetActive(false);
        }
        for (var i = 0; i < Life; i++)
        {
            Gameplaypanel.transform.Find("ParentGameObject/HeartGameObject").gameObject.transform.GetChild(i).transform.gameObject.SetActive(true);
        }


    }

    /// <summary>
    /// The lines after the yield run on the next frame, so the decrement comes one frame after the
    /// slice.
    /// </summary>
    public IEnumerator ComboPack (int value ){
        
        yield return new WaitForSeconds(0f);
        Debug.Log( _isColideWith + "before");
            _isColideWith = _isColideWith - value;
        Debug.Log( _isColideWith + "after");
            
    }

    /// <summary>
    /// GameOver calls this by name through Invoke, so renaming it stops that call.
    /// </summary>
    public void EnableRestartPanel() {
        gameoverPanel.SetActive(false);        
        Gameplaypanel.SetActive(false);
        instance.restartPanel.SetActive(true);
    }

    /// <summary>
    /// The Toggle's isOn is stored as _isSoundOn. On shows child 1 and hides the audio buttons; off
    /// shows child 0 and the buttons.
    /// </summary>
    public void toggleSound() {
        _isSoundOn = soundButton.GetComponent<Toggle>().isOn;
        if (_isSoundOn) {
            Debug.Log("mute");
             soundButton.transform.GetChild(0).gameObject.SetActive(false);
             soundButton.transform.GetChild(1).gameObject.SetActive(true);
            BackGroundAudioButton.SetActive(false);
            GameplayAudioButton.SetActive(false);
        }
        if (!_isSoundOn) {
            Debug.Log("play");
            soundButton.transform.GetChild(1).gameObject.SetActive(false);
            soundButton.transform.GetChild(0).gameObject.SetActive(true);
            BackGroundAudioButton.SetActive(true);
            GameplayAudioButton.SetActive(true);
        }
    }

    public void toggleVibrate() {
        _isVibrate = vibrateButton.GetComponent<Toggle>().isOn;
        if (_isVibrate) {
            Debug.Log("mute");
             vibrateButton.transform.GetChild(0).gameObject.SetActive(false);
             vibrateButton.transform.GetChild(1).gameObject.SetActive(true);
        }
        if (!_isVibrate) {
            Debug.Log("play");
            vibrateButton.transform.GetChild(1).gameObject.SetActive(false);
            vibrateButton.transform.GetChild(0).gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// Leaves only the force-update button visible, hiding OK and the regular update button.
    /// </summary>
    public void ForcedUpdatePanel(string updateNote) {
        updatePanel.SetActive(true);
        updatePanel.transform.Find("parent/TextObj").transform.gameObject.GetComponent<Text>().text = updateNote ;
        updatePanel.transform.Find("parent/GridGameObject/OkButton").transform.gameObject.SetActive(false);
        updatePanel.transform.Find("parent/GridGameObject/UpdateButton").transform.gameObject.SetActive(false);
        updatePanel.transform.Find("parent/GridGameObject/ForceUpdateButton").transform.gameObject.SetActive(true);
        
    }

    public void UpdatePanel(string updateNote ) {
        updatePanel.SetActive(true);
        updatePanel.transform.Find("parent/TextObj").transform.gameObject.GetComponent<Text>().text = updateNote ;

        updatePanel.transform.Find("parent/GridGameObject/OkButton").transform.gameObject.SetActive(true);
        updatePanel.transform.Find("parent/GridGameObject/UpdateButton").transform.gameObject.SetActive(true);
        updatePanel.transform.Find("parent/GridGameObject/ForceUpdateButton").transform.gameObject.SetActive(false);
        
    }
}
