/*
 * Tests localization, NsUIButton's squash and NsCoroutine waits through the engine host's
 * simulated time. StartIn swaps the process culture only for one start, either fresh or on the
 * same device with its saved data, so the device locale and the saved language can be compared.
 * The button and coroutine tests set Time.timeScale to 0 to show which work runs on unscaled time.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Xunit;

// Localization in the language NsMainScript picks, DOTween through NsUIButton's squash, MEC through NsCoroutine.
public class UiTweenTests
{
    static void StartIn(string culture, bool fresh)
    {
        CultureInfo before = CultureInfo.CurrentCulture;
        // The culture is swapped only for the start and the first 0.1 s of running, then restored
        // in finally, even if the start throws.
        CultureInfo.CurrentCulture = new CultureInfo(culture);
        try
        {
            if (fresh)
                GameRun.Start(licensed: false);
            else
                Player.Start(new[] { GameRun.Tables() });   // the same device again: its saved data stays
            EngineHost.Run(0.1f);
        }
        finally
        {
            CultureInfo.CurrentCulture = before;
        }
    }

    [Fact]
    public void DeviceLocaleChoosesTheLanguageOnFirstRunAndTheSavedOneWinsAfter()
    {
        StartIn("ja-JP", true);
        Assert.Equal("ja", Localization.language);
        Assert.Equal("ゲームを終了しますか？", Localization.Get("AskQuitApp"));
        Assert.Equal("ja", NsGameSaveData.instance.LoadSaveDataUnsafe().language);

        // The same device starts again in German, yet the saved "ja" wins over the locale.
        StartIn("de-DE", false);
        Assert.Equal("ja", Localization.language);
    }

    [Fact]
    public void UnsupportedLocaleFallsBackToEnglish()
    {
        // German is not one of the languages the game picks from the locale, so the first run
        // saves "en".
        StartIn("de-DE", true);
        Assert.Equal("en", NsGameSaveData.instance.LoadSaveDataUnsafe().language);
    }

    [Fact]
    public void ButtonSquashFiresOnClickOnceWhenItsSequenceEndsEvenWhilePaused()
    {
        GameRun.Start(licensed: false);
        NsUIButton button = new GameObject("SquashButton").AddComponent<NsUIButton>();
        int clicks = 0;
        EventDelegate.Set(button.onClick, () => clicks++);
        Time.timeScale = 0f;                      // the squash runs on unscaled time (SetUpdate(true))

        GameRun.Do("click SquashButton");
        EngineHost.Run(0.05f);
        Assert.NotEqual(1f, button.transform.localScale.x);
        GameRun.Do("click SquashButton");          // ignored: a squash is under way
        // Total run time is 0.1 s, under the squash's 0.18 s, so no click has fired yet; the next
        // 0.1 s passes the end.
        EngineHost.Run(0.05f);
        Assert.Equal(0, clicks);                  // six steps of 0.03 s: 0.18 s in all

        EngineHost.Run(0.1f);
        Assert.Equal(1, clicks);
        Assert.Equal(Vector3.one, button.transform.localScale);
        Assert.Null(UIButton.current);
    }

    static IEnumerator<float> Waiting(List<string> log, bool unscaled)
    {
        log.Add("start");
        yield return unscaled ? NsCoroutine.WaitForSecondsUnscaled(1f) : NsCoroutine.WaitForSeconds(1f);
        log.Add("resumed");
    }

    [Fact]
    public void CoroutineWaitResumesAfterItsSecondsAndTheUnscaledOneWhilePaused()
    {
        GameRun.Start(licensed: false);
        List<string> scaled = new List<string>(), unscaled = new List<string>();
        NsCoroutine.RunCoroutine(Waiting(scaled, false));
        // 0.9 s is under the 1 s wait, so only "start" is logged; after 0.2 s more, at 1.1 s, the
        // wait is over.
        EngineHost.Run(0.9f);
        Assert.Equal(new[] { "start" }, scaled);
        EngineHost.Run(0.2f);
        Assert.Equal(new[] { "start", "resumed" }, scaled);

        Time.timeScale = 0f;
        NsCoroutine.RunCoroutine(Waiting(scaled = new List<string>(), false));
        NsCoroutine.RunCoroutine(Waiting(unscaled, true));
        // With time paused, 1.2 s of real time ends only the unscaled wait; the scaled one never
        // advances.
        EngineHost.Run(1.2f);
        Assert.Equal(new[] { "start" }, scaled);
        Assert.Equal(new[] { "start", "resumed" }, unscaled);
    }
}
