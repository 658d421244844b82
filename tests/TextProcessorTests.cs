/*
 * Checks the game's language handling in two ways. One runs it under a Russian system locale and
 * compares the swapped texture, the analytics text, the dock label and the info text with their
 * Russian forms; a run under the "C" locale then shows the English names. The other loads language
 * files directly and checks escapes, placeholder filling, unknown keys and falling back.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TextProcessorTests
{
    [Fact]
    public void ARussianMachineShowsTheGameInRussianAndOthersAsWritten()
    {
        // The Russian run is disposed at the end of this block, before the English run launches.
        using (var russian = new Play("ru_RU.UTF-8").Launch(Scenes.First, 0.1f))
        {
            var textures = Object.FindObjectOfType<TextManager>();
            Assert.Same(textures.RussianTexture, textures.TranslatableMat.mainTexture);
            russian.Wait(7);
            Assert.Contains("ball: Стандартный", russian.Said("analytics StartGame"));
            russian.Click("PauseButton");
            russian.Wait(1.5f);
            russian.Click("Dock");
            russian.Wait(1.5f);
            // The drone count inside the Every text keeps its white color tags once translated.
            Assert.Equal("Каждый <color=#FFFFFFFF>10</color> дрон", GameObject.Find("Every").GetComponent<Text>().text);
            russian.Click("BackToMenu");
            russian.Wait(2);
            russian.Click("InfoButton");
            russian.Wait(1);
            Assert.Equal("Потяните вниз, чтобы прицелиться, отпустите, чтобы запустить дронов", GameObject.Find("About").GetComponent<Text>().text);
        }
        using var english = new Play("C").Launch(Scenes.First, 7);
        // The closing brace makes the match require the English name to end right there.
        Assert.Contains("ball: Standard}", english.Said("analytics StartGame"));
    }

    [Fact]
    public void TheLanguageFileIsReadWithItsEscapesAndFillsPlacesInOrder()
    {
        using var play = new Play();
        TextProcessor.LoadLanguage("ru-RU");
        // The four %s places are filled in order with "", "1", "", "3", giving "1 из 3"; the
        // newline in the file's text survives translation.
        Assert.Equal("У вас 1 из 3 деталей \nэтого дрона", "You have %s%s%s of %s parts \nof this drone".Translate("", "1", "", "3"));
        Assert.Equal("No such key", "No such key".Translate());
        // Loading an unknown language leaves the Russian table active, so "Coins" still
        // translates.
        TextProcessor.LoadLanguage("xx-XX");
        Assert.Equal("Монеты", "Coins".Translate());
        // With no argument the English texts return, and placeholders are still filled in order.
        TextProcessor.LoadLanguage();
        Assert.Equal("Coins", "Coins".Translate());
        Assert.Equal("5 of 3", "%s of %s".Translate("5", "3"));
    }
}
