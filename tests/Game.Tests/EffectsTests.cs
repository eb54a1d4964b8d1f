/*
 * Builds effect components by hand on bare GameObjects, or drives a shot through the game scene,
 * then steps the engine clock and checks what each effect has done by then.
 */
using UnityEngine;
using Xunit;

// The small effect components, wired as the inspector would.
public class EffectsTests
{
    [Fact]
    public void the_event_timer_fires_after_its_time_and_its_helpers_act()
    {
        Engine.reset();
        var timer = new GameObject("timer", typeof(EventTimer), typeof(LineRenderer)).GetComponent<EventTimer>();
        int fired = 0;
        timer.timer = 1;
        timer._event = new UnityEngine.Events.UnityEvent();
        timer._event.AddListener(() => fired++);
        // 0.98 s is just under the 1 s timer, so nothing may have fired yet. By 1.08 s the
        // listener has run four times, so it keeps being called once the time has passed.
        Engine.wait(0.98f);
        Assert.Equal(0, fired);
        Engine.wait(0.1f);
        Assert.Equal(4, fired);
        // After resetTimer the count must stay at 4 for the next 0.5 s, which is half the timer.
        timer.resetTimer();
        Engine.wait(0.5f);
        Assert.Equal(4, fired);
        var line = timer.GetComponent<LineRenderer>();
        line.SetPosition(1, Vector3.one);
        timer.resetLine(line);
        Assert.Equal(Vector3.zero, line.GetPosition(1));
        timer.destroyGameObject(new GameObject("target"));
        // selfDestroy(2) must remove the timer's own object between 1.9 s and 2.1 s. The target
        // given to destroyGameObject is already gone at 1.9 s.
        timer.selfDestroy(2);
        Engine.wait(1.9f);
        Assert.False(play.exists("target"));
        Assert.True(play.exists("timer"));
        Engine.wait(0.2f);
        Assert.False(play.exists("timer"));
    }

    [Fact]
    public void a_shots_decal_is_gone_after_its_lifetime()
    {
        play.armed();
        play.find("otherPlayer").transform.position = new Vector3(9, 0, 0);
        play.run("click aimBtn", "wait 1", "down shootBtn 0 0", "wait 0.02", "up shootBtn 0 0");
        Assert.Equal(5.75f, play.find("decal(Clone)").transform.position.z, 3);
        // The decal must still exist 4.9 s after the shot and be gone 0.2 s later.
        play.run("wait 4.9");
        Assert.True(play.exists("decal(Clone)"));
        play.run("wait 0.2");
        Assert.False(play.exists("decal(Clone)"));
    }

    [Fact]
    public void particles_that_reach_a_fire_put_it_out()
    {
        Engine.reset();
        var hose = new GameObject("hose", typeof(ParticleSystem), typeof(ParticleCollision)).GetComponent<ParticleSystem>();
        var fire = new GameObject("fire", typeof(Collider), typeof(ExtinguishableFire), typeof(ParticleSystem));
        fire.transform.position = new Vector3(0, 0, 5);
        fire.GetComponent<ExtinguishableFire>().fireParticleSystem = fire.GetComponent<ParticleSystem>();
        fire.GetComponent<ParticleSystem>().Play();
        // The rock at z = 2 stands between the hose at the origin and the fire at z = 5. While it
        // is there the fire keeps playing, and only once it is destroyed must the fire stop.
        var rock = new GameObject("rock", typeof(Collider));
        rock.transform.position = new Vector3(0, 0, 2);
        hose.Play();
        Engine.wait(0.1f);
        Assert.True(fire.GetComponent<ParticleSystem>().isPlaying);
        Object.Destroy(rock);
        Engine.wait(0.1f);
        Assert.False(fire.GetComponent<ParticleSystem>().isPlaying);
    }
}
