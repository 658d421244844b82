/*
 * At start, replaces the string on this object's TextMeshPro, TextMesh or UI Text component with
 * its translation.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class AutoTextTranslator : MonoBehaviour {
    void Start() {
		string text = string.Empty;

		TextMeshPro tmpText = GetComponent<TextMeshPro>();
		TextMesh textMesh = GetComponent<TextMesh>();
		Text textGUI = GetComponent<Text>();

		if (tmpText) {
			text = tmpText.text;
		}
		if (textMesh) {
			text = textMesh.text;
		}
		if (textGUI) {
			text = textGUI.text;
		}

		// When several components are present, the source is the last one read (UI Text first),
		// and every component receives that string's translation.
		if (tmpText) {
			tmpText.text = TextProcessor.GetText(text);
		}
		if (textMesh) {
			textMesh.text = TextProcessor.GetText(text);
		}
		if (textGUI) {
			textGUI.text = TextProcessor.GetText(text);
		}
	}
}
