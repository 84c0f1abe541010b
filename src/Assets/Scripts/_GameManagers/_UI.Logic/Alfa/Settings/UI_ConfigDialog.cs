/*
 * Settings dialog for music and effect volume and for the language. The BGMVolume and SFXVolume
 * setters clamp a value to the slider range and send it to the audio mixer, with the bottom of the
 * range sent as muteLevelValue; the getters read the stored prefs. Start copies the stored values
 * into the sliders before setting init, so OnVolumeChange ignores the callbacks that setup fires.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UI_ConfigDialog : MonoBehaviour
{
    public Slider BGMSlider;
    public Slider SFXSlider;
    public float muteLevelValue = -80f;

    public float sliderMinValue = -20f;
    public float sliderMaxValue = 0;

    public TextMeshProUGUI currentLanguageText;

    public float BGMVolume
    {
        get => ObscuredPrefs.GetFloat(AudioManager.BGMVolumeName);
        set
        {
            float input = value;
            // With the default fields, -12.5 stays -12.5, while -20 or anything lower is sent as
            // -80.
            input = Mathf.Clamp(input, sliderMinValue, sliderMaxValue);

            //슬라이더는 사일런트 뮤트 값이 사실상 불가능하기 때문에, 최솟값 입력 시, 뮤트로 지정.
            if (input <= sliderMinValue)
                input = muteLevelValue;

            Singleton<AudioManager>.Instance.mixer.SetBGMLevel(input);
        }
    }

    public float SFXVolume
    {
        get => ObscuredPrefs.GetFloat(AudioManager.SFXVolumeName);
        set
        {
            float input = value;
            input = Mathf.Clamp(input, sliderMinValue, sliderMaxValue);

            //슬라이더는 사일런트 뮤트 값이 사실상 불가능하기 때문에, 최솟값 입력 시, 뮤트로 지정.
            if (input <= sliderMinValue)
                input = muteLevelValue;

            Singleton<AudioManager>.Instance.mixer.SetSFXLevel(input);
        }
    }

    void Awake()
    {
        // The ranges are set before Start assigns the values, so those values are clamped into
        // them; a stored -80 shows as -20.
        BGMSlider.minValue = sliderMinValue;
        BGMSlider.maxValue = sliderMaxValue;

        SFXSlider.minValue = sliderMinValue;
        SFXSlider.maxValue = sliderMaxValue;
    }

    bool init = false;
    void Start()
    {
        if(currentLanguageText != null)
        {
            currentLanguageText.text = "current language = " + TranslateLanguage.GetSystemLanguageSetting().ToString();
        }

        BGMSlider.value = BGMVolume;
        SFXSlider.value = SFXVolume;
        init = true;
    }

    public void LoadConfigData()
    {

    }

    public void SaveConfigData()
    {

    }
    public void ChangeLanguage(string lang)
    {
        // Any unrecognised string falls back to English.
        switch(lang)
        {
            case "korean":
                Singleton<DataController>.Instance.ChangeLanguage(SystemLanguage.Korean);
                break;
            case "japanese":
                Singleton<DataController>.Instance.ChangeLanguage(SystemLanguage.Japanese);
                break;
            case "english":
                Singleton<DataController>.Instance.ChangeLanguage(SystemLanguage.English);
                break;
            default:
                Singleton<DataController>.Instance.ChangeLanguage(SystemLanguage.English);
                break;
        }
        

        //Scene을 다시 불러왔을 때, 언어 세팅에 따라서 텍스트를 다시 번역하도록 되어있음.
        LoadingSceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    

    public void OnVolumeChange(Slider target)
    {
        if (!init)
            return;

        //BGM 입장.
        if(BGMSlider == target)
        {
            BGMVolume = target.value;
        }
        //SFX 입장.
        else
        {
            // Playing a sound right after the change lets the user hear the new effect level.
            SFXVolume = target.value;

            
            if(init)
            {
                Singleton<AudioManager>.Instance.PlaySFX(SFX.CANCEL, 1f);
            }
        }
    }


    public enum VolumeType
    {
        NONE,
        BGM,
        SFX,
    }
}
