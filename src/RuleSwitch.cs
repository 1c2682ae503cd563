using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// Свитчеры в меню Правил
public class RuleSwitch : MyMonoBehaviour {

    /// <summary>
    /// The arrow buttons keep value between minValue and maxValue. Subclasses may reset maxValue in
    /// UpdateMaxValue.
    /// </summary>
    [Header("Parameters")]
    public int minValue; // минимальное и максимальное значение, которые принимает value
    public int maxValue;
    public int defaultValue;
    public bool isRealValue; // значение распознается как число, а не строка

    [Header("Links")]
    public Text textDescription; // описание свитчера
    public Text textValue; // значение свитчера

    [Header("Variables")]
    public int value;
    Button rightButton;
    Button leftButton;
    public bool isInitialized;    

    void Start () {
        SetGameManagerLink();

        if (textDescription != null) {
            textDescription.text = gm.localizationManager.GetLocalizedValue(gameObject.name);
        }

        // определяем значение свитчера, по умолчанию - defaultValue
        if (!PlayerPrefs.HasKey(gameObject.name)) {
            // The PlayerPrefs key is the GameObject name, so each switch needs a distinct name.
            PlayerPrefs.SetInt (gameObject.name, defaultValue);
        }

        Button [] buttons = GetComponentsInChildren<Button>();
        foreach (Button button in buttons) {
            // Both buttons are found by these exact names, and Refresh uses both.
            if (button.name == "RuleLeftButton") {
                leftButton = button;
            } else if (button.name == "RuleRightButton") {
                rightButton = button;       
            }
        }

        value = PlayerPrefs.GetInt(gameObject.name);
        Refresh();
        isInitialized = true;
    }

    public virtual void UpdateMaxValue () {
        // для редактирования в наследниках
    }

    // по нажатию на стрелку вправо свитчера "Колода", "Рубашка"
    public void IncreaseValue () {
        // At the limit the value is unchanged but still saved and refreshed.
        if (value < maxValue) {
            value ++;
        } 
        PlayerPrefs.SetInt(gameObject.name, value);
        Refresh();
    }

    // по нажатию на стрелку влево свитчера "Колода", "Рубашка"
    public void DecreaseValue () {
        if (value > minValue) {
            value --;
        } 
        PlayerPrefs.SetInt(gameObject.name, value);
        Refresh();
    }

    // отображение свитчера как неактивного, если его значение соответствует минимальному или максимальному
    public void Refresh () {
        // maxValue is updated first so the limit checks below use the current value.
        UpdateMaxValue ();
        leftButton.interactable = true;
        rightButton.interactable = true;
        if (value == minValue) {
            leftButton.interactable = false;
        }
        if (value == maxValue) {
            rightButton.interactable = false;
        }
        ShowValue();
        
        // The sound switch also applies the new setting at once.
        if (gameObject.name == Key.sound) {
            gm.soundManager.RefreshSettings();
        }
    }

    public virtual void ShowValue () {
        if (isRealValue) {
            textValue.text = value.ToString();
        } else {
            textValue.text = gm.localizationManager.GetLocalizedValue(gameObject.name + "V" + value);
        }
    }

    /// <summary>
    /// Only the display changes: the value is not saved and the arrow states are not refreshed.
    /// </summary>
    public void Set (int _value) {
        value = _value;
        ShowValue();
    }
}
