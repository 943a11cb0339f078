/*
 * Tests the dice field scene: fitting the barrier walls to the camera view, gathering the dice
 * into the cup with an upward swipe and dropping them with a downward one, selecting dice by
 * tapping, and the debug keys. Field loads NGame and runs it for 0.2 s. Dice and Game look up the
 * scene objects again on each use, so they reflect the current scene. Scores are read by capturing
 * what the C key writes to the console.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class NGameTests
{
    static GameConsole Field() => Play.Scene("NGame", 0.2f);

    static NDice[] Dice => Play.All<NDice>();
    static NGame Game => Play.Find<NGame>("NGame");

    [Fact]
    public void AtStartTheWallsFitTheViewAndSixDiceLieOnTheField()
    {
        Field();
        // With the starting camera the left wall sits at x -4.62, the top wall at z 6.93, and the
        // side walls are 13.86 long, twice the top's distance.
        Assert.Equal(-4.62f, Game.diceField.barrierLeft.position.x, 2);
        Assert.Equal(6.93f, Game.diceField.barrierTop.position.z, 2);
        Assert.Equal(13.86f, Game.diceField.barrierLeft.localScale.z, 2);
        Assert.Equal(6, Game.diceField.diceOnField);
        Assert.All(Dice, d => Assert.Equal(0.5f, d.transform.position.y));
    }

    [Fact]
    public void ASwipeGathersThePanMovesTheCupAndTheReleaseDropsTheDiceWhichReadTheirFaces()
    {
        var game = Field();
        game.Do("drag 160 250 160 60 0.2\nwait 1");
        Assert.Equal(0, Game.diceField.diceOnField);
        // The upward swipe moves the cup to z -2.5 and lifts every die to y 4.5 inside it.
        Assert.Equal(-2.5f, Game.diceCup.transform.position.z);
        Assert.All(Dice, d => Assert.Equal(4.5f, d.transform.position.y));

        game.Do("drag 160 100 160 470 0.3");
        // The downward swipe moves the cup to z 2.7 and releases the dice; each value stays 0
        // until the die has settled.
        Assert.Equal(2.7f, Game.diceCup.transform.position.z);
        Assert.Equal(6, Game.diceField.diceOnField);
        Assert.All(Dice, d => Assert.Equal(0, d.value));
        game.Do("wait 2");
        Assert.All(Dice, d => Assert.InRange(d.value, 1, 6));
        Assert.All(Dice, d => Assert.Equal(0.5f, d.transform.position.y, 3));

        game.Do("drag 160 250 160 60 0.2\nwait 1");
        Assert.Equal(0, Game.diceField.diceOnField);
    }

    [Fact]
    public void TappingADieSelectsItAndTappingAgainUnselectsIt()
    {
        var game = Field();
        game.Do("tap NDie(Clone) 3");
        // Dice[2] is the third die, NDie(Clone) 3; selecting it takes it out of the count of dice
        // on the field.
        Assert.True(Dice[2].selected);
        Assert.True(Dice[2].selector.selSprite.enabled);
        Assert.Equal(5, Game.diceField.diceOnField);
        game.Do("tap NDie(Clone) 3");
        Assert.False(Dice[2].selector.selSprite.enabled);
        Assert.Equal(6, Game.diceField.diceOnField);
    }

    static string Count(GameConsole game)
    {
        // Swaps the console's writer to capture what the C key prints, and restores it even if the
        // command fails.
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        try { game.Do("key C"); }
        finally { Console.SetOut(console); }
        return output.ToString().Trim();
    }

    [Fact]
    public void TheDebugKeysFitDropFillHandOverAndCount()
    {
        var game = Field();
        // Lowering the camera to y 6 narrows the view, and Space refits the left wall to x -2.31,
        // half of -4.62.
        Game.mainCam.transform.position = new Vector3(0, 6, 0);
        game.Do("key Space");
        Assert.Equal(-2.31f, Game.diceField.barrierLeft.position.x, 2);

        // P gathers the dice into the cup and D drops them; G below hands all six dice to the
        // player.
        game.Do("key P\nwait 1");
        Assert.All(Dice, d => Assert.Equal(4.5f, d.transform.position.y));
        game.Do("key D\nwait 2");
        Assert.All(Dice, d => Assert.Equal(0.5f, d.transform.position.y, 3));

        game.Do("key G");
        Assert.Equal(6, Game.player.diceInHand.Count);
        Assert.Equal(0, Game.diceField.diceOnField);
        Assert.StartsWith("Score: ", Count(game));
    }

    /// <summary>Lays the player's dice down with these faces and counts them with the C key.</summary>
    static string Hand(GameConsole game, params int[] faces)
    {
        var hand = Game.player.diceInHand;
        for (int i = 0; i < 6; i++)
        {
            // Sets each face by rotation and wakes the die, so physics settles it before the
            // count.
            hand[i].ClearRotation(faces[i]);
            hand[i].Wake();
        }
        game.Do("wait 0.6");
        return Count(game);
    }

    [Fact]
    public void CountScoreUsesTheGamesTable()
    {
        var game = Field();
        game.Do("key G");
        // A single 1 with two 5s scores 200; the cases that follow check three 1s plus a 5, four
        // of a kind, five and six of a kind, a straight, three pairs and a hand with no scoring
        // dice.
        Assert.Equal("Score: 200", Hand(game, 1, 5, 5, 2, 3, 4));
        Assert.Equal("Score: 1050", Hand(game, 1, 1, 1, 5, 2, 3));
        Assert.Equal("Score: 800", Hand(game, 4, 4, 4, 4, 2, 3));
        Assert.Equal("Score: 1500", Hand(game, 5, 5, 5, 5, 5, 2));
        Assert.Equal("Score: 2400", Hand(game, 6, 6, 6, 6, 6, 6));
        Assert.Equal("Score: 3000", Hand(game, 6, 5, 4, 3, 2, 1));
        Assert.Equal("Score: 1500", Hand(game, 2, 2, 3, 3, 6, 6));
        Assert.Equal("Score: 0", Hand(game, 2, 2, 3, 3, 4, 6));
    }
}
