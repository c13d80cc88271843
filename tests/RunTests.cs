/*
 * Plays runs through the game's input commands and the base class's steering helpers, checking the
 * tutorial, steering, colour changes, scoring, coins, the bonus line, continues, game over and
 * pause. Every test except the tutorial one starts past it from a prefs file. A shape matches when
 * its type, cast to int, equals the player's slot index, and DashOther keeps crashing into
 * non-matching shapes until the run fails.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RunTests : GameTest
{
    [Fact]
    public void TutorialTeachesTheDashAndEndsOnAWrongColour()
    {
        Assert.Contains("Score: HELP", Do("click Play", "look"));
        Assert.Contains("help: Welcome to Color Dash!", Do("wait 2", "look"));
        Do("drag 5 15", "wait 2");
        for (int dashes = 0; dashes < 3; dashes++)
        {
            var shape = Shape(o => (int)o.type == Slot);
            // The player is placed 1.2 units below a matching shape; in the first two tutorial
            // dashes it must hold that height for 0.5 seconds until the drag.
            Player.transform.position = shape.transform.position - Vector3.up * 1.2f;
            var y = Player.transform.position.y;
            Do("wait 0.5");
            if (dashes < 2) Assert.Equal(y, Player.transform.position.y);
            Do("drag 0 12", "wait 1");
            // A destroyed Unity object compares false, so this asserts that the drag went through
            // the shape.
            Assert.False(shape);
        }
        Assert.Contains("help: Tutorial complete!", Do("wait 0.1", "look"));
        Assert.Equal(1, PlayerPrefs.GetInt(GameEnums.helpShowed));

        // Crashing into a wrong colour ends the tutorial run; because completion was saved, the
        // next Play shows no HELP.
        DashOther();
        Assert.Contains("GameOver", Do("wait 2", "look"));
        Assert.Contains("[Play]", Do("click Retry", "look"));
        Assert.DoesNotContain("HELP", Do("click Play", "wait 1", "look"));
        Assert.False(GameManager_Dash.isHelpLevel);
    }

    [Fact]
    public void EndlessRunSteersChangesColourScoresAndFails()
    {
        StartPastTutorial();
        Do("click Play", "key LeftArrow 10");
        // Ten frames of LeftArrow move the player to x = -1.
        Assert.Equal(-1f, Player.transform.position.x, 2);
        Input.mouseHeld = true;
        Do("wait 0.02");
        // A 20-pixel mouse drag moves the player 0.16 units right, from -1 to -0.84.
        Input.mousePosition.x += 20;
        Do("wait 0.02");
        Input.mouseHeld = false;
        Do("wait 0.5");
        Assert.Equal(-0.84f, Player.transform.position.x, 2);
        // New shapes appear more than 4 units above the camera.
        Assert.True(Shape(o => true).transform.position.y > Camera.main.transform.position.y + 4);
        var slot = Slot;
        // UpArrow is pressed up to 20 times, stopping when the colour slot changes.
        for (int i = 0; i < 20 && Slot == slot; i++) Do("key UpArrow 1");
        Assert.NotEqual(slot, Slot);

        var shape = Shape(o => (int)o.type == Slot);
        Dash(shape);
        Assert.False(shape);
        Assert.Contains("Score: 1", Do("look"));
        // Exactly one particle system is expected after the dash.
        Assert.Single(Object.FindObjectsOfType<ParticleSystem>());

        DashOther();
        Assert.True(Player.isFailed);
        Assert.Contains("Continue", Do("wait 2", "look"));
    }

    [Fact]
    public void CoinsBesideEveryFourthShapeArePaidWhenTheRunEnds()
    {
        StartPastTutorial();
        Do("click Play");
        Dodge(() => Object.FindObjectsOfType<Obstacle>().Length >= 4, 20);
        var coins = Object.FindObjectsOfType<Collider2D>().Where(c => c.CompareTag("Coin")).ToList();
        // Once four shapes exist, a count of 3 to 5 coin colliders is accepted.
        Assert.InRange(coins.Count, 3, 5);
        Player.transform.position = coins[0].transform.position;
        Do("wait 0.02");
        Assert.True(Player.coinsEarned > 0);
        var balance = StoreManager.GetCoins();

        DashOther();
        Do("wait 2", "click NoThanks");
        // Coins picked up during the run are added to the balance only when NoThanks ends it.
        Assert.Equal(balance + Player.coinsEarned, StoreManager.GetCoins());
    }

    [Fact]
    public void BonusLineTriplesSpeedShakesAndSendsRowsUntilTheNextLevel()
    {
        StartPastTutorial();
        Do("click Play");
        var handler = ObstaclesHandler.Instance;
        Dodge(() => handler.bonusLevel, 120);
        // During the bonus the speed is 0.12 and the level is 1; after the bonus the speed is
        // 0.05.
        Assert.Equal(0.12f, Player.speed, 3);
        Assert.Equal(1, handler.level);
        Do("wait 0.1");
        // A camera x other than 0 shows the shake.
        Assert.NotEqual(0f, Camera.main.transform.position.x);

        Do("wait 1.1");
        var row = Object.FindObjectsOfType<Obstacle>().Last();
        // Rows sent during the bonus are 4 units wide and take the player's colour.
        Assert.Equal(4f, row.transform.localScale.x);
        Assert.Equal(Slot, (int)row.type);

        Dodge(() => !handler.bonusLevel, 5);
        // Ending the bonus clears every shape, and the next ordinary shape is narrower than 2.
        Assert.Empty(Object.FindObjectsOfType<Obstacle>());
        Assert.Equal(0.05f, Player.speed, 3);
        Assert.True(Shape(o => true).transform.localScale.x < 2);

        // Fifteen level increases push far past the levels played; new shapes must still spawn
        // without any exception being logged.
        for (int i = 0; i < 15; i++) handler.IncreaseLevel();
        var shapes = Object.FindObjectsOfType<Obstacle>();
        Dodge(() => Object.FindObjectsOfType<Obstacle>().Except(shapes).Any(), 5);
        Assert.DoesNotContain("Exception", log.ToString());
    }

    [Fact]
    public void ContinueCountsDownThenResumesWithTheShieldAtTheSameHeight()
    {
        StartPastTutorial();
        Do("click Play");
        DashOther();
        var height = Player.transform.position.y;
        var screen = Do("wait 2.1", "look");
        // The continue offer counts down from 5 and reads 3 two seconds later.
        Assert.Contains("Continue\n  [Continue]\n  [NoThanks]", screen);
        Assert.Contains("Timer: 5", screen);
        Assert.Contains("Timer: 3", Do("wait 2", "look"));

        screen = Do("click Continue", "look");
        Assert.Contains("Score: 3", screen);
        Assert.Contains("shielded", screen);
        // Without a reward video, Continue still resumes the run with a shield, within half a unit
        // of the crash height; three seconds later GO shows, the shield is gone and the player has
        // climbed more than 6 units.
        Assert.InRange(Player.transform.position.y, height, height + 0.5f);
        Assert.Contains("AdManager: no reward video", log.ToString());
        Assert.Contains("Score: GO", Do("wait 3", "look"));
        Assert.DoesNotContain("shielded", Do("look"));
        Assert.True(Player.transform.position.y > height + 6);
    }

    [Fact]
    public void AfterThreeContinuesOrWithoutOneTheRunIsOver()
    {
        StartPastTutorial();
        Do("click Play");
        for (int i = 0; i < 3; i++)
        {
            DashOther();
            // Three continues each resume the run; the fourth crash goes straight to GameOver.
            Assert.Contains("[Continue]", Do("wait 2.1", "look"));
            Do("click Continue", "wait 4");
        }
        DashOther();
        Assert.Contains("GameOver", Do("wait 2.1", "look"));

        Do("click Retry", "click Play");
        DashOther();
        Assert.Contains("GameOver", Do("wait 2.1", "click NoThanks", "look"));

        Do("click Retry", "click Play");
        DashOther();
        // Left alone, the offer shows as locked once its 5 seconds run out, and GameOver follows 2
        // seconds later.
        Assert.Contains("[Continue] locked", Do("wait 7.1", "look"));
        Assert.Contains("GameOver", Do("wait 2", "look"));
    }

    [Fact]
    public void GameOverShowsSavesAndSubmitsTheBestScoreThenRetryGoesToTheMenu()
    {
        StartPastTutorial();
        Do("click Play");
        Dash(Shape(o => (int)o.type == Slot));
        Dash(Shape(o => (int)o.type == Slot));
        DashOther();
        var score = GameManager_Dash.Score;
        // Two matching dashes give a score of at least 2, which on fresh prefs is also the best
        // score, saved and submitted.
        Assert.True(score >= 2);
        var screen = Do("wait 2", "click NoThanks", "look");
        Assert.Contains($"GameOver\n  Score: {score}\n  Best: BEST SCORE : {score}", screen);
        Assert.Equal(score, PlayerPrefs.GetInt(GameEnums.bestScore));
        Assert.Contains("AdManager: SubmitScore " + score, log.ToString());

        screen = Do("click Retry", "look");
        Assert.Contains("Menu", screen);
        // Retry returns to the menu with no game world left on screen.
        Assert.DoesNotContain("World", screen);
    }

    [Fact]
    public void PauseHaltsTheRunUntilResume()
    {
        StartPastTutorial();
        Do("click Play", "wait 1");
        Assert.Contains("Pause\n  [Resume]", Do("click Pause", "look"));
        var y = Player.transform.position.y;
        Do("wait 2");
        // While paused, the player's height stays the same over 2 seconds.
        Assert.Equal(y, Player.transform.position.y);
        Assert.Contains("InGame", Do("click Resume", "look"));
        Assert.True(Player.transform.position.y > y);
    }
}
