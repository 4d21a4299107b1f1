/*
 * Sets up the app once. The first App survives scene loads, and any later copy is destroyed. Awake
 * fixes frame rate, input and quality, then initialises tweening, localisation, Info and Profile.
 * Start picks the first scene.
 */
using DG.Tweening;
using UnityEngine;

public class App : MonoBehaviour
{
    public static App instance;

    void Awake()
    {
        if (instance == null) {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else {
            DestroyImmediate(gameObject);
            return;
        }

        Application.targetFrameRate = 60;
        Application.runInBackground = true;
        Input.multiTouchEnabled = false;

        QualitySettings.vSyncCount = 0;
        // The last index in names is the highest quality level.
        QualitySettings.SetQualityLevel(QualitySettings.names.Length - 1);

        DOTween.Init();

        Localizing.Init();

        Info.Init();

        Profile.Init();
    }

    void Start()
    {
        SoundManager.Init();

        // An uncompleted first level of the preset loads that level directly with its background
        // colour; any other state goes to the Lobby.
        if (Profile.preset.levels[0].state == LevelState.Uncompleted) {
            Profile.currentLevelsList = Profile.preset;
            Profile.currentLevel = Profile.preset.levels[0];
            Profile.currentLevelsList.LoadLevelInfo(Profile.currentLevel.id);
            ScenesManager.LoadScene("Level", Profile.currentLevel.info.backgroundColor);
        }
        else {
            ScenesManager.LoadScene("Lobby");
        }
    }
}
