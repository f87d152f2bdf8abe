// J11 (balloon modes) and J2 in a game mode: enter from the main screen, pop, leave by the slider or by back twice.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BalloonModeTests : GameTest
{
    /// <summary>
    /// Prefix of the balloon mode popup, to which Enter appends the mode, as in "UICanvas/Balloon
    /// mode/RegularBalloon".
    /// </summary>
    const string Popup = "UICanvas/Balloon mode/";

    /// <summary>
    /// Panel("Regular") gives "UICanvas/GamePlay/RegularBalloonMainPanel(Clone)", the instantiated
    /// panel of that mode.
    /// </summary>
    static string Panel(string mode) { return "UICanvas/GamePlay/" + mode + "BalloonMainPanel(Clone)"; }

    /// <summary>Main screen, balloon button, the mode's button; waits until the book has opened on the mode.</summary>
    void Enter(string mode, float wait = 3f)
    {
        // Taps the main screen's balloon button, allows 1 s for the popup, taps the mode's button,
        // then waits the given time (3 s by default) before the caller inspects the panel.
        Run("tap UICanvas/MainScreen/GameplayModes/BalloonMode", "wait 1", "tap " + Popup + mode + "Balloon", "wait " + wait);
    }

    static GameObject ActiveChild(GameObject parent, string prefix)
    {
        // Looks only at direct children and their own activeSelf, and gives null when no child
        // matches, which RegularBalloonBelowThePopLineDoesNotPop relies on.
        return parent.transform.Cast<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.activeSelf && g.name.StartsWith(prefix));
    }

    /// <summary>
    /// LogSince yields separate lines, so this is an exact match of one whole line logged since the
    /// index from, not a substring search.
    /// </summary>
    bool Logged(int from, string line) { return LogSince(from).Contains(line); }

    /// <summary>
    /// GamePlay must be gone and the book-close sound logged at once, but the main screen button,
    /// the menu music and the book canvas being off are checked only after a further 2.5 s.
    /// </summary>
    void AssertBackOnTheMainScreen(int from)
    {
        Assert.False(Shows("GamePlay"));
        Assert.True(Logged(from, "[sound] one-shot BookClose on BookAnimation"));
        Run("wait 2.5");
        Assert.True(Shows("UICanvas/MainScreen/GameplayModes/BalloonMode"));
        Assert.True(Logged(from, "[sound] play MenuBg on BackgroundMusicController"));
        Assert.Contains("BookAnimation [canvas off]", Screen());
        AssertNoExceptions();
    }

    [Fact]
    public void RegularBalloonRisesAndPopsWithItsParticleAndSoundWhileLionAndRabbitTakeTurns()
    {
        Start();
        int log = LogCount;
        Enter("Regular");
        Assert.False(Shows("Balloon mode"));
        Assert.True(Shows("UICanvas/GamePlay/GamePlayBackground/Background-2(Clone)"));
        Assert.True(Logged(log, "[sound] play BalloonModeBg on BackgroundMusicController"));
        GameObject balloon = Game.Find(Panel("Regular") + "/RegularBalloon");
        // The height is read right after entering and compared 0.5 s later, so the balloon must be
        // rising.
        float y = balloon.transform.localPosition.y;
        Run("wait 0.5");
        Assert.True(balloon.transform.localPosition.y > y);
        // The sprite name must be a number from 1 to 10 (int.Parse throws otherwise), for example
        // "3" selects colours[2] and so expects "balloon blast-red".
        string colour = balloon.transform.Find("Image").GetComponent<Image>().sprite.name;
        log = LogCount;
        Run("tap " + Panel("Regular") + "/RegularBalloon");
        GameObject particle = ActiveChild(balloon, "balloon blast-");
        string[] colours = { "pink", "orange", "red", "green", "aquaGreen", "blue", "yellow", "purple", "green", "orange" };
        Assert.Equal("balloon blast-" + colours[int.Parse(colour) - 1], particle.name);
        Assert.False(balloon.GetComponent<Button>().interactable);
        Run("wait 0.3");
        Assert.True(Logged(log, "[sound] one-shot BalloonPop on RegularBalloonMainPanel(Clone)"));
        Assert.True(Logged(log, "[sound] one-shot BalloonVoice_1 on RegularBalloonMainPanel(Clone)"));
        Run("wait 2");
        // The overloaded == of Unity objects is true once the balloon is destroyed.
        Assert.True(balloon == null);
        // The particle was moved to the pool root and deactivated, so it outlives the destroyed
        // balloon.
        Assert.Equal(ParticleSpawner.PartiplePoolRoot, particle.transform.parent);
        Assert.False(particle.activeSelf);
        // Since log was taken at the tap, the lion sound must appear within 13.3 s of it and the
        // rabbit sound within 34.3 s.
        Run("wait 11");
        Assert.True(Logged(log, "[sound] one-shot Lion_JumpWing on RegularBalloonMainPanel(Clone)"));
        Run("wait 21");
        Assert.True(Logged(log, "[sound] one-shot Rabbit_SkateBoardHappy on RegularBalloonMainPanel(Clone)"));
        AssertNoExceptions();
    }

    [Fact]
    public void AnimalBalloonPopsWithItsAnimalsParticle()
    {
        Start();
        Enter("Animal");
        GameObject balloon = Game.Find(Panel("Animal") + "/AnimalBalloon");
        string animal = balloon.transform.Find("Image").GetComponent<Image>().sprite.name;
        int log = LogCount;
        Run("tap " + Panel("Animal") + "/AnimalBalloon", "wait 0.2");
        Assert.True(Logged(log, "[sound] one-shot AnimalBalloonPop_1 on AnimalBalloonMainPanel(Clone)"));
        GameObject particle = ActiveChild(balloon, "animal_balloon blast-");
        string[] animals = { "Bee", "Cat", "Dog", "Frob", "Geraffe", "Lion", "Monkey", "Panda", "Penguin", "Rabbit", "Tiger" };
        string[] colours = { "yellow", "orange", "brown", "green", "orange", "orange", "brown", "white", "white", "pink", "yellow" };
        // The sprite name's part before '_' picks the colour, for example "Cat_..." gives index 1
        // and "orange", while an unlisted animal gives -1 and the lookup throws.
        Assert.Equal("animal_balloon blast-" + colours[System.Array.IndexOf(animals, animal.Split('_')[0])], particle.name);
        Run("wait 2.5");
        Assert.True(balloon == null);
        AssertNoExceptions();
    }

    [Fact]
    public void SmileyBalloonPopsLaughingWithItsVoice()
    {
        Start();
        Enter("Smiley");
        GameObject balloon = Game.Find(Panel("Smiley") + "/SmileyBalloon");
        string number = balloon.transform.Find("Image").GetComponent<Image>().sprite.name;
        int log = LogCount;
        Run("tap " + Panel("Smiley") + "/SmileyBalloon", "wait 0.3");
        Assert.True(balloon.transform.Find("Smiley_Particle").gameObject.activeSelf);
        Assert.True(balloon.transform.Find("Smiley_Animation/smileys_laugh").GetComponent<Image>().enabled);
        Assert.True(Logged(log, "[sound] one-shot BalloonPop on SmileyBalloonMainPanel(Clone)"));
        // The voice clip is numbered by the balloon's sprite name.
        Assert.True(Logged(log, "[sound] one-shot SmileyVoice_" + number + " on SmileyBalloonMainPanel(Clone)"));
        Run("wait 2");
        Assert.True(balloon == null);
        AssertNoExceptions();
    }

    [Fact]
    public void FruitIsThrownUpAndCutIntoPieces()
    {
        Start();
        Enter("Fruit");
        // The fruit is the first direct child of the panel that has a FruitExplosion, and an
        // upward velocity shows it was thrown up.
        GameObject fruit = Game.Find(Panel("Fruit")).transform.Cast<Transform>().First(t => t.GetComponent<FruitExplosion>() != null).gameObject;
        Assert.True(fruit.GetComponent<Rigidbody2D>().velocity.y > 0);
        int log = LogCount;
        Run("tap " + Panel("Fruit") + "/" + fruit.name, "wait 0.2");
        Assert.True(Logged(log, "[sound] one-shot FruitCut_2 on FruitBalloonMainPanel(Clone)"));
        Assert.True(fruit.transform.Find("Splash").gameObject.activeSelf);
        Assert.False(fruit.transform.Find("Shadow_Image").gameObject.activeSelf);
        // Each of the three pieces must be shown and moving apart.
        foreach (string piece in new[] { "_L", "_M", "_R" })
        {
            GameObject part = fruit.transform.Find(fruit.name + piece).gameObject;
            Assert.True(part.activeSelf && part.GetComponent<Rigidbody2D>().velocity != Vector2.zero);
        }
        Run("wait 4");
        Assert.True(fruit == null);
        AssertNoExceptions();
    }

    [Fact]
    public void SliderDraggedToTheEndLeavesTheMode()
    {
        Start();
        Enter("Regular");
        // Tapping the slider first shows the dark backdrop, and sliding only to 0.9 must leave the
        // game still shown 0.5 s later.
        Run("tap UICanvas/GamePlay/GamePlayClose/Slider");
        Assert.True(Shows("UICanvas/GamePlay/GamePlayClose/BlackBackGround"));
        Run("slide UICanvas/GamePlay/GamePlayClose/Slider 0.9", "wait 0.5");
        Assert.True(Shows("GamePlay"));
        // The log index is taken just before the slide to 1, so only the leaving is checked.
        int log = LogCount;
        Run("slide UICanvas/GamePlay/GamePlayClose/Slider 1");
        AssertBackOnTheMainScreen(log);
    }

    [Fact]
    public void BackShowsTheExitToastAndASecondBackWithinTwoSecondsLeaves()
    {
        Start();
        Enter("Animal");
        // The first back only shows the toast, whose canvas is off again after 2.1 s.
        Run("back");
        Assert.Contains("ExitToast <ExitToast>\n", Screen());
        Run("wait 2.1");
        Assert.Contains("ExitToast <ExitToast> [canvas off]", Screen());
        // A back after the 2 s window counts as a first back again, so the mode is still shown 1 s
        // later, and the next back within that second leaves.
        Run("back", "wait 1");
        Assert.True(Shows("GamePlay"));
        int log = LogCount;
        Run("back");
        AssertBackOnTheMainScreen(log);
    }

    [Fact]
    public void ChildsBalloonSpeedSetsSpawnDelayAndRiseTime()
    {
        int[] count = new int[2];
        float[] rise = new float[2];
        Start();
        for (int i = 0; i < 2; i++)
        {
            // Run 0 uses speed "1" and run 1 uses speed "3", each entering with a 7 s wait.
            MultiUserController.Instance.SetCurrentChildValue("BalloonModeSpeed", i == 0 ? "1" : "3");
            Enter("Regular", 7f);
            count[i] = Game.Find(Panel("Regular")).transform.Cast<Transform>().Count(t => t.gameObject.activeSelf && t.GetComponent<BalloonExplosion>() != null);
            // Adding 450 measures the first balloon's height above y = -450.
            rise[i] = Game.Find(Panel("Regular") + "/RegularBalloon").transform.localPosition.y + 450;
            // Two backs 0.5 s apart leave the mode, as the test above shows, and 3 s more lets the
            // main screen return before the next run.
            Run("back", "wait 0.5", "back", "wait 3");
        }
        Assert.InRange(count[0], 3, 4);
        Assert.InRange(count[1], 9, 13);
        // These bounds fit 1650 units covered in 28 to 30 s after 5.5 to 6 s of rising, about
        // 302.5 to 353.6, while speed 3 fits 9 to 11 s, that is 825 to 1100.
        Assert.InRange(rise[0], 1650 * 5.5f / 30, 1650 * 6f / 28);
        Assert.InRange(rise[1], 1650 * 5.5f / 11, 1650 * 6f / 9);
        AssertNoExceptions();
    }

    [Fact]
    public void RegularBalloonBelowThePopLineDoesNotPop()
    {
        Start();
        // With only 1.5 s after entering, the balloon is still low, so the tap must give no
        // particle, no BalloonPop sound and an interactable button, yet 2 s later the same tap
        // pops it.
        Enter("Regular", 1.5f);
        GameObject balloon = Game.Find(Panel("Regular") + "/RegularBalloon");
        int log = LogCount;
        Run("tap " + Panel("Regular") + "/RegularBalloon", "wait 0.3");
        Assert.Null(ActiveChild(balloon, "balloon blast-"));
        Assert.True(balloon.GetComponent<Button>().interactable);
        Assert.DoesNotContain(LogSince(log), l => l.Contains("BalloonPop"));
        Run("wait 2", "tap " + Panel("Regular") + "/RegularBalloon");
        Assert.NotNull(ActiveChild(balloon, "balloon blast-"));
        AssertNoExceptions();
    }
}
