using UnityEngine;

// Класс содержит вспомогательные методы
public static class Settings {

    // получаем имя игрока
    public static string PlayerName () {
        return PlayerPrefs.GetString (Key.playerName);
    }

    // скорость анимации карт в полете
    public static float CardSmooth() {
        // A missing key reads as 0, the fast setting. Any value other than 0 or 1 gives 2500.
        int n = PlayerPrefs.GetInt (Key.animationSpeed);
        if (n == 0) {
            return 1500f; // FAST
        } else if (n == 1) {
            return 2000f; 
        } else {
            return 2500f; 
        }
    }

    // время паузы для беите в куче, зависит от анимации, корректируем для более приятных задержек
    public static float PauseTime() {
        // Uses the same key as CardSmooth: 0 gives 1, 1 gives 0.65, and anything else 0.3.
        int n = PlayerPrefs.GetInt (Key.animationSpeed);
        if (n == 0) { // фактор корректировки задержек поэтапного удаления карт на столе при BeatCard
            return 1f; 
        } else if (n == 1) {
            return 0.65f; 
        } else {
            return 0.3f; 
        }
    }
}
