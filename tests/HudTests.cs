/*
 * Plays the offline hub through Play, which takes host command lines, and checks the HUD: the map,
 * FPS and death panels, a timed notice, the health bar, the hand and camera zoom, and a few small
 * helpers. Hub waits, clicks PlayOffline and waits again, so each test starts in the loaded hub.
 * The assertions match the "name: description" lines that show prints, and panels with alpha below
 * 0.5 are left out of them.
 */
using UnityEngine;
using Xunit;

public class HudTests
{
    static Play Hub()
    {
        var play = new Play(offline: true);
        play.Do("wait 1.5", "click PlayOffline", "wait 1.5");
        return play;
    }

    [Fact]
    public void MapFpsAndDeathOverlayShowOnTheirInput()
    {
        var play = Hub();
        var shown = play.Do("press UI/Map", "press UI/ToggleDebug", "wait 0.6", "show Canvas");
        Assert.Contains("Map: panel", shown);
        Assert.Contains("FPS: \"59\"", shown);
        // The second press of each input turns the map and FPS off again. "send Death Die" calls
        // Die on the object named Death.
        shown = play.Do("press UI/Map", "press UI/ToggleDebug", "send Death Die", "wait 0.6", "show Canvas");
        Assert.DoesNotContain("Map: panel", shown);
        Assert.DoesNotContain("FPS", shown);
        // The "\n" requires DeathText to be listed directly after Death.
        Assert.Contains("Death: panel\nDeathText: \"You died\"", shown);
    }

    [Fact]
    public void NoticeHidesAfterItsWaitAndANewOneRestartsIt()
    {
        var play = Hub();
        CantDoThat.instance.CantDo("First", 0.5f);
        play.Do("wait 0.4");
        // The second notice arrives at 0.4 s and restarts the 0.5 s wait. So at 0.7 s, when the
        // first notice would have ended, "Second" still shows, and at 1.2 s it is gone.
        CantDoThat.instance.CantDo("Second", 0.5f);
        Assert.Contains("NoticeText: \"Second\"", play.Do("wait 0.3", "show CantDoThat"));
        Assert.DoesNotContain("Second", play.Do("wait 0.5", "show CantDoThat"));
    }

    [Fact]
    public void HealthBarShowsHpEasesTheSmoothBarAndColoursByDamage()
    {
        var play = Hub();
        var bar = HealthBarScript.Instance;
        Assert.Contains("HP: slider 200/200", play.Do("show HealthBar"));
        string Colour() => bar.cnames.Find(c => c.color == bar.sslImage.color).name;
        // Both the value and the maximum change (to 120 of 250). HP shows 120/250 at once, the
        // smooth bar is still between the two after 0.1 s and reaches 120 after another second,
        // and the bar's width follows the new maximum of 250.
        bar.UpdateHP(120, 250, new DamageInfo { burn = true });
        Assert.Contains("HP: slider 120/250", play.Do("wait 0.1", "show HealthBar"));
        Assert.InRange(bar.smoothSlider.value, 121, 199);
        Assert.Equal(("Burn", 250f), (Colour(), bar.GetComponent<RectTransform>().sizeDelta.x));
        Assert.Contains("Smooth: slider 120/250", play.Do("wait 1", "show HealthBar"));
        bar.UpdateHP(100, 250, new DamageInfo { freeze = true });
        Assert.Equal("Freeze", Colour());
        // With no damage info, the colour returns to Normal.
        bar.UpdateHP(100, 250);
        Assert.Equal("Normal", Colour());
    }

    [Fact]
    public void HandAimsZoomsRotatesAndHidesWhileSwimmingOrInTheVoid()
    {
        var play = Hub();
        var hand = Player.Instance.Hand;
        Assert.Contains("MousePos: sprite Cursor at (3, 4)", play.Do("press Player/AimMouse 3 4", "wait 0.1", "show Player(Clone)"));
        // A held scroll moves the lens size until it stops at 4 when zooming in and at 9 when
        // zooming out.
        Assert.Contains("zoom 4", play.Do("press Player/Scroll 120", "wait 2", "release Player/Scroll", "wait 1", "show Hand"));
        Assert.Contains("zoom 9", play.Do("press Player/Scroll -120", "wait 3", "show Hand"));
        hand.Rotate();
        Assert.Equal(60.26f, hand.transform.eulerAngles.z, 2);
        hand.StopRotating();
        Assert.Equal(0, hand.transform.eulerAngles.z);
        // The hand item is hidden at (20, 20) and back at (1, 0.5). After Interact it stays hidden
        // until Continue is clicked.
        Player.Instance.transform.position = new Vector2(20, 20);
        Assert.DoesNotContain("HandItem", play.Do("wait 0.1", "show Hand"));
        Player.Instance.transform.position = new Vector2(1, 0.5f);
        Assert.Contains("HandItem", play.Do("wait 0.1", "show Hand"));
        Assert.DoesNotContain("HandItem", play.Do("press Player/Interact", "wait 0.1", "show Hand"));
        Assert.Contains("HandItem", play.Do("wait 0.3", "click Continue", "wait 0.1", "show Hand"));
    }

    [Fact]
    public void LineEaseCanHitAndEntityDisablerParts()
    {
        var play = Hub();
        var fence = Play.Find<LineSetter>().GetComponent<LineRenderer>();
        // The fence line has 4 points, from (-3, -1.5) to (0, -1.5).
        Assert.Equal((4, new Vector3(-3, -1.5f, 0), new Vector3(0, -1.5f, 0)), (fence.positionCount, fence.GetPosition(0), fence.GetPosition(3)));
        var ease = Play.Find<EaseTester>().lr;
        Assert.Equal(EaseMethods.OutSine(2f) * 55f, ease.GetPosition(10).y, 3);
        Assert.Equal(1f, EaseMethods.OutSine(1));
        var animator = Player.Instance.Visuals.anim;
        // Adding a CanHit behaviour and then playing Swing must set the animator's CanHit bool.
        animator.behaviours.Add(new CanHit { CanHitDuringThisAnimation = true });
        animator.Play("Swing");
        Assert.True(animator.GetBool("CanHit"));
        var post = new GameObject("Post", typeof(EntityDisabler)).GetComponent<EntityDisabler>();
        post.Set(false);
        Assert.False(post.gameObject.activeSelf);
        Assert.Equal(Play.Find<BaseTilemap>().GetComponent<UnityEngine.Tilemaps.Tilemap>(), BaseTilemap.Instance.GetMap());
    }
}
