/*
 * On Awake, picks which texture the shared translatable material shows from the operating system's
 * language. Russian gets its own texture and every other language the English one. Changing a
 * material asset affects every renderer that uses it.
 */
using UnityEngine;

public class TextManager : MonoBehaviour {
    public Material TranslatableMat;
    public Texture RussianTexture;
    public Texture EnglishTexture;
    void Awake() {
        SetLocaleAutomatic();
    }
    public void SetLocaleAutomatic() {
        SystemLanguage currentLang = Application.systemLanguage;
        switch (currentLang) {
            case SystemLanguage.Russian:
            TranslatableMat.mainTexture = RussianTexture;
            break;
            default:
            TranslatableMat.mainTexture = EnglishTexture;
            break;
        }
    }
}
