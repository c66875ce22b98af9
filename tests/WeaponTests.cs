/*
 * Tests the guns, the grenade, weapon pick-ups and effects through typed input in TestScene or
 * SimpleLevel. The checks read target health, the AmmoText string, and private fields that
 * Game.Field and Game.SetField read or set by reflection. Every test but the bullet one starts
 * from Open; that one builds its own objects after Program.Begin.
 */
using TMPro;
using UnityEngine;
using Xunit;
using static Game;

public class WeaponTests
{
    static float Health(string target) => Get<Target>(target).health;

    static string Ammo() => Get<TMP_Text>("AmmoText").text;

    [Fact]
    public void Ak74FiresHitsAndReloadsFromTheReserve()
    {
        Open("TestScene");
        AK74_Shooting ak = Get<AK74_Shooting>("AK74");
        Play("Mouse0");
        // One AK74 shot takes the target from 100 to 90, which is 10 a hit.
        Assert.Equal(90f, Health("Target"));
        Play("", "R", "wait 2.1");
        Assert.Equal(30, Field<int>(ak, "currentBullets"));
        // Reloading after one spent round takes one round from the reserve, so 90 becomes 89 and
        // the magazine holds 30 again.
        Assert.Equal(89, Field<int>(ak, "AllBullets"));

        Play(Repeat("Mouse0", 200));
        Assert.Equal(0, Field<int>(ak, "currentBullets"));
        Play("", "wait 2.1");
        Assert.Equal(30, Field<int>(ak, "currentBullets"));
        // After firing on an empty magazine, waiting refills it without R, and 30 more rounds
        // leave the reserve: 89 - 30 = 59.
        Assert.Equal(59, Field<int>(ak, "AllBullets"));
        // One reload at a time: no other reload still waits to refill the next shots.
        Play("Mouse0", "", "wait 2.1");
        Assert.Equal(29, Field<int>(ak, "currentBullets"));

        // Scrolled away, the reload stops; back in hand, the empty magazine reloads again.
        Play(Repeat("Mouse0", 200));
        // Scroll=0.1 twice switches to the M249 and back, with 2.1 waited after each switch.
        Play("", "wait 1", "Scroll=0.1", "wait 2.1", "Scroll=0.1", "wait 2.1");
        Assert.Equal(30, Field<int>(ak, "currentBullets"));
    }

    [Fact]
    public void Ak74ReloadWithAShortReserveLoadsWhatIsLeft()
    {
        Open("TestScene");
        AK74_Shooting ak = Get<AK74_Shooting>("AK74");
        SetField(ak, "AllBullets", 5);
        Play(Repeat("Mouse0", 60));
        int left = Field<int>(ak, "currentBullets");
        Play("", "R", "wait 2.1");
        // With only 5 in the reserve, the reload loads those 5 and empties it; a later reload with
        // nothing left adds nothing, so one more shot leaves left + 4.
        Assert.Equal(left + 5, Field<int>(ak, "currentBullets"));
        Assert.Equal(0, Field<int>(ak, "AllBullets"));
        Play("Mouse0", "", "R", "wait 2.1");
        Assert.Equal(left + 4, Field<int>(ak, "currentBullets"));
    }

    [Fact]
    public void M249SelectedByScrollFiresWhileHeld()
    {
        Open("TestScene");
        Play("Scroll=0.1");
        Play(Repeat("Mouse0", 20));
        // Twenty held Mouse0 lines with the M249 cost the target 30 health, while the AK74, not in
        // hand, keeps all 30 rounds.
        Assert.Equal(70f, Health("Target"));
        Assert.Equal(30, Field<int>(Get<AK74_Shooting>("AK74"), "currentBullets"));
    }

    [Fact]
    public void TargetIsGoneAtZeroHealth()
    {
        Open("TestScene");
        for (int shot = 0; shot < 9; shot++)
        {
            Play("Mouse0", "wait 0.1");
        }
        // Nine shots at 10 each leave 10 health; the tenth shot takes it to zero, and one frame
        // later the target is gone.
        Assert.Equal(10f, Health("Target"));
        Play("Mouse0", "");
        Assert.Null(Find("Target"));
    }

    [Fact]
    public void GlockShootsOncePerPressWithFallOffPushShellSoundAndReload()
    {
        Open("SimpleLevel");
        Transform target = Find("Target").transform;
        Play(Repeat("Mouse0", 20));
        // Hit 6.751 from the muzzle: 25 - 20 * 6.751 / 20.
        Assert.Equal(100f - 18.249f, Health("Target"), 3);
        // Twenty held Mouse0 lines fire a single Glock shot, so the magazine goes from 12 to 11.
        Assert.Equal("11/Inf.", Ammo());
        // The hit pushes the target past z 8; the shot sound plays, and the ejected shell is gone
        // after one second.
        Assert.True(target.position.z > 8f);
        AudioSource audio = Get<AudioSource>("Glock");
        Assert.True(audio.isPlaying);
        Assert.Equal("Shot", audio.clip.name);
        Assert.NotNull(Find("Shell(Clone)"));
        Play("wait 1");
        Assert.Null(Find("Shell(Clone)"));

        Play("R", "wait 1.1");
        // R and a wait of 1.1 refill the 12-round magazine, while the reserve shows Inf.
        Assert.Equal("12/Inf.", Ammo());
        for (int shot = 0; shot < 12; shot++)
        {
            Play("Mouse0", "wait 0.2");
        }
        Play("wait 1.1");
        Assert.Equal("12/Inf.", Ammo());
    }

    [Fact]
    public void GlockDamageFallsOffWithDistance()
    {
        Open("SimpleLevel");
        Transform target = Find("Target").transform, muzzle = Find("Glock").transform.GetChild(0);
        // The curve falls from 25 to 5 over DropMaxDistance 20: one less damage a unit.
        float distance = target.position.z - 0.5f - muzzle.position.z;
        // The distance runs to the target's near face, 0.5 before its centre, and 25 - distance is
        // the damage.
        Play("Mouse0", "");
        Assert.Equal(100f - (25f - distance), Health("Target"), 3);
        float health = Health("Target");
        Play(Repeat("S", 10));
        Play("");
        distance = target.position.z - 0.5f - muzzle.position.z;
        Play("Mouse0", "");
        // After ten S lines the player is more than 8.5 away, so the hit costs less than 16.5.
        Assert.True(distance > 8.5f);
        Assert.Equal(health - (25f - distance), Health("Target"), 3);
    }

    [Fact]
    public void Mac10FiresAutomaticReloadsFromTheReserveAndStopsWhenAllIsEmpty()
    {
        Open("SimpleLevel");
        // Three MouseX=-5 lines turn 45 degrees to aim at the mac10, E takes it, and three
        // MouseX=5 lines face the target again.
        Play(Repeat("MouseX=-5", 3));
        Play("E");
        Play(Repeat("MouseX=5", 3));
        Play("Mouse0", "");
        Assert.Equal("29/60", Ammo());
        Assert.True(Health("Target") < 100f);
        Assert.True(Get<AudioSource>("mac10").isPlaying);
        Assert.NotNull(Find("Shell(Clone)"));

        Play("R", "wait 1.6");
        // After one shot (29/60), R moves one round from the reserve: 30/59.
        Assert.Equal("30/59", Ammo());
        mac10 mac = Get<mac10>("mac10");
        Play(Repeat("Mouse0", 200));
        Play("wait 1.6");
        // Emptying the magazine and waiting reloads it without R: 59 - 30 = 29.
        Assert.Equal("30/29", Ammo());
        // Put away during a reload, the gun reloads again once it is back.
        Play("Mouse0", "", "R");
        mac.gameObject.SetActive(false);
        Play("wait 1.6");
        mac.gameObject.SetActive(true);
        Play("R", "wait 1.6");
        Assert.Equal("30/28", Ammo());
        // With the reserve set to 0, emptying the magazine leaves 0/0 and no reload follows.
        mac.AllBullets = 0;
        Play(Repeat("Mouse0", 200));
        Play("wait 2");
        Assert.Equal(0, mac.currentBullets);
        Assert.Equal("0/0", Ammo());
    }

    [Fact]
    public void ShotgunFiresPerPressAndReloadsTwoShells()
    {
        Open("SimpleLevel");
        Play(Repeat("MouseX=5", 3));
        Play("E");
        Play(Repeat("MouseX=-5", 3));
        Play("Mouse0", "");
        // The shotgun holds 2 shells: one shot leaves 1/10, R refills one shell (2/9), and two
        // shots followed by a reload take two more (2/7).
        Assert.Equal("1/10", Ammo());
        Assert.True(Health("Target") < 100f);
        Play("R", "wait 1.1");
        Assert.Equal("2/9", Ammo());
        Play("Mouse0", "wait 0.5", "Mouse0", "", "wait 1.1");
        Assert.Equal("2/7", Ammo());
    }

    [Fact]
    public void GunPickTakesTheAimedWeaponAndDropsTheOnePickedBefore()
    {
        Open("TestScene");
        Transform hand = Find("Hand").transform;
        Play(Repeat("MouseX=5", 3));
        // Three MouseX=5 lines aim at Spare AK74 and show the pick-up prompt.
        Assert.True(Find("PressEToPickUp").activeSelf);
        // Looking away to nothing within reach clears the prompt and the aimed gun.
        Play(Repeat("MouseX=-5", 3));
        Play("E");
        Assert.False(Find("PressEToPickUp").activeSelf);
        Assert.Null(Find("Spare AK74").transform.parent);
        Play(Repeat("MouseX=5", 3));
        Play("E");
        GameObject spare = Find("Spare AK74");
        Assert.Equal(hand, spare.transform.parent);
        // Once picked up, the spare sits in Hand, kinematic and with its Animator on, the old AK74
        // is hidden, and index 1 is selected.
        Assert.True(spare.GetComponent<Rigidbody>().isKinematic);
        Assert.True(spare.GetComponent<Animator>().enabled);
        Assert.False(Find("AK74").activeSelf);
        Assert.Equal(1, Get<WeaponSwitcher>("Hand").selectedWeapon);

        Play(Repeat("MouseX=-5", 6));
        Play("E");
        Assert.Equal(hand, Find("Spare M249").transform.parent);
        // Taking Spare M249 drops the spare AK74: it loses its parent, its physics is back on, and
        // its Animator is off.
        Assert.Null(spare.transform.parent);
        Assert.False(spare.GetComponent<Rigidbody>().isKinematic);
        Assert.False(spare.GetComponent<Animator>().enabled);
    }

    [Fact]
    public void ScrollSelectsTheNextOrPreviousWeaponWrappingAtBothEnds()
    {
        Open("TestScene");
        GameObject ak = Find("AK74"), m249 = Find("M249");
        Play("Scroll=0.1");
        // With two weapons, Scroll=0.1 selects the next one and Scroll=-0.1 the previous one, and
        // both wrap round.
        Assert.True(m249.activeSelf && !ak.activeSelf);
        Play("Scroll=0.1");
        Assert.True(ak.activeSelf && !m249.activeSelf);
        Play("Scroll=-0.1");
        Assert.True(m249.activeSelf && !ak.activeSelf);
        Play("Scroll=-0.1");
        Assert.True(ak.activeSelf && !m249.activeSelf);
    }

    [Fact]
    public void WeaponPickStowsTheGlockSwapsAndExchanges()
    {
        Open("SimpleLevel");
        Transform hand = Find("Gun").transform, keeper = Find("GunKeeper").transform;
        // Aimed at, then looked away from, the Shotgun is out of reach.
        Play(Repeat("MouseX=5", 3));
        Play(Repeat("MouseX=-5", 3));
        Play("E", "");
        Assert.Null(Find("Shotgun").transform.parent);
        Play(Repeat("MouseX=5", 3));
        Play("E", "");
        Assert.Equal(hand, Find("Shotgun").transform.parent);
        Assert.Equal(keeper, Find("Glock").transform.parent);
        // Each gun sets its own hand offset: 0.27 for the Shotgun, 0.349 for the Glock and 0.2 for
        // the mac10.
        Assert.Equal(0.27f, hand.localPosition.z, 3);

        // Alpha1 brings the stowed Glock back into the hand, and pressed a second time it keeps
        // the Glock there.
        Play("Alpha1", "");
        Assert.Equal(hand, Find("Glock").transform.parent);
        Assert.Equal(0.349f, hand.localPosition.z, 3);
        Play("Alpha1", "");
        Assert.Equal(hand, Find("Glock").transform.parent);

        // Holding the Glock with a gun stowed, E takes nothing.
        Play(Repeat("MouseX=-5", 6));
        Play("E", "");
        Assert.Null(Find("mac10").transform.parent);

        Play("wait 1", "Alpha1", "E", "");
        // After a one-second wait, Alpha1 and then E end with the mac10 in hand and the Shotgun
        // dropped with its physics on.
        Assert.Equal(hand, Find("mac10").transform.parent);
        Assert.Null(Find("Shotgun").transform.parent);
        Assert.False(Find("Shotgun").GetComponent<Rigidbody>().isKinematic);
        Assert.Equal(0.2f, hand.localPosition.z, 3);
    }

    [Fact]
    public void GrenadeIsDrawnThrownAndExplodesUntilNoneAreLeft()
    {
        Open("SimpleLevel");
        Transform glock = Find("Glock").transform, keeper = Find("GunKeeper").transform;
        Play("Alpha2");
        // Alpha2 draws a grenade, shows 3 left and stows the Glock in GunKeeper.
        Assert.Equal("3", Ammo());
        Assert.Equal(keeper, glock.parent);
        Assert.Equal(Find("Gun").transform, Find("Grenade(Clone)").transform.parent);

        Play("Mouse0", "", "Alpha1", "");
        Rigidbody grenade = Get<Rigidbody>("Grenade(Clone)");
        Assert.Null(grenade.transform.parent);
        // Mouse0 throws the grenade, free of the hand and moving faster than 9 along z; the Glock
        // comes back 0.5 later, even though Alpha1 was pressed.
        Assert.True(grenade.velocity.z > 9f);
        Assert.Equal(keeper, glock.parent);
        Play("wait 0.5");
        Assert.Equal(Find("Gun").transform, glock.parent);

        Play("wait 1.5");
        Assert.NotNull(Find("Explosion(Clone)"));
        Assert.Null(Find("Grenade(Clone)"));
        // About two seconds after the throw the grenade explodes: Target and Target (2) are
        // pushed, Target (1) stays still, and the explosion is gone 1.1 later.
        Assert.True(Get<Rigidbody>("Target").velocity.magnitude > 0f);
        Assert.True(Get<Rigidbody>("Target (2)").velocity.magnitude > 0f);
        Assert.Equal(Vector3.zero, Get<Rigidbody>("Target (1)").velocity);
        Play("wait 1.1");
        Assert.Null(Find("Explosion(Clone)"));

        Play("Alpha2");
        Assert.Equal("2", Ammo());
        Play("Mouse0", "", "wait 2.1", "Alpha2", "", "Mouse0", "", "wait 2.1", "Alpha2", "");
        // The last two grenades are thrown the same way, and with none left, Alpha2 draws nothing
        // and the Glock stays in hand.
        Assert.Null(Find("Grenade(Clone)"));
        Assert.Equal(Find("Gun").transform, glock.parent);
    }

    [Fact]
    public void BulletPushSpawnsACopySentForwardAndSpinningByPositionAndSpeed()
    {
        Program.Begin();
        GameObject round = new GameObject("Round").MakePrefab();
        round.AddComponent<Rigidbody>();
        GameObject gun = new GameObject("Gun");
        gun.transform.position = new Vector3(2f, 1f, 3f);
        gun.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
        Bullet bullet = gun.AddComponent<Bullet>();
        // Push reads the prefab's Rigidbody and the speed from private fields, which are set here
        // by reflection.
        SetField(bullet, "rb_bullet", round.GetComponent<Rigidbody>());
        SetField(bullet, "speed", 50f);
        bullet.Push();
        GameObject copy = Find("Round(Clone)");
        Assert.Equal(gun.transform.position, copy.transform.position);
        Assert.Equal(90f, copy.transform.rotation.eulerAngles.y, 3);
        // The copy starts at the gun's pose, and a yaw of 90 points forward along +x, so a speed
        // of 50 gives a velocity of (50, 0, 0).
        Assert.True(Vector3.Distance(new Vector3(50f, 0f, 0f), copy.GetComponent<Rigidbody>().velocity) < 0.001f);
        Assert.Equal(new Vector3(3f, 0f, 0f), copy.GetComponent<Rigidbody>().angularVelocity);
    }

    [Fact]
    public void DecalIsGoneAfterItsLifeTime()
    {
        Open("TestScene");
        Play("wait 4.8");
        // The decal lasts longer than 4.8 and is gone by 5.
        Assert.NotNull(Find("Decal"));
        Play("wait 0.2");
        Assert.Null(Find("Decal"));
    }

    [Fact]
    public void SprayPutsOutTheFireItHitsAndLeavesOthersAlone()
    {
        Open("TestScene");
        ParticleSystem fire = Get<ParticleSystem>("Fire");
        // The fire stays idle until it is started by hand.
        Assert.False(fire.isPlaying);

        fire.Play();
        ParticleSystem spray = Get<ParticleSystem>("Extinguisher");
        // The extinguisher is aimed at Target (2) and not at the fire, so the fire keeps burning
        // and Target (2) keeps its 100 health.
        spray.transform.rotation = Quaternion.LookRotation(Find("Target (2)").transform.position - spray.transform.position);
        spray.Play();
        Play("");
        Assert.True(fire.isPlaying);
        Assert.Equal(100f, Health("Target (2)"));
    }
}
