/*
 * Each test opens a scene with Game.Open, feeds typed input lines through Play, and then reads the
 * transforms, components, private fields and text that the scene's scripts leave behind. Key names
 * such as W, C or Space, and mouse lines such as MouseX=5, go to Program.Run, while wait lines let
 * time pass between inputs.
 */
using TMPro;
using UnityEngine;
using Xunit;
using static Game;

public class PlayerTests
{
    [Fact]
    public void MenuButtonsLoadTheirScenesAndBackReturns()
    {
        // Each Open begins again at scene 0 and clicks one menu button, so the three checks do not
        // depend on one another.
        Open("TestScene");
        Assert.NotNull(Find("Hand"));
        Open("SimpleLevel");
        Assert.NotNull(Find("GunKeeper"));
        Open("KeyBindings");
        Assert.NotNull(Find("Controls"));
        Play("click Back");
        Assert.NotNull(Find("SimpleLevel"));
        Assert.Null(Find("Controls"));
    }

    [Fact]
    public void WalkMovesAtVelocityAndDiagonalIsNoFaster()
    {
        Open("TestScene");
        Transform player = Find("Player").transform;
        Play(Repeat("W", 10));
        Play("");
        // Ten W lines move the player 2 along z; the empty line follows with no key held before
        // the position is read.
        Assert.Equal(2f, player.position.z, 3);
        Vector3 start = player.position;
        Play(Repeat("W D", 10));
        Play("");
        // Over the same ten lines, W D covers the same distance of 2 as W alone, split equally
        // between x and z, about 1.414 each.
        Assert.Equal(2f, Vector3.Distance(start, player.position), 3);
        Assert.Equal(player.position.x - start.x, player.position.z - start.z, 3);
    }

    [Fact]
    public void JumpLiftsThePlayerAndItLands()
    {
        Open("TestScene");
        Transform player = Find("Player").transform;
        float ground = player.position.y;
        Play("Space", "wait 0.3");
        // 0.3 after Space the player is more than half a unit up, and 1.5 later it rests at its
        // starting height again.
        Assert.True(player.position.y > ground + 0.5f);
        Play("wait 1.5");
        Assert.Equal(ground, player.position.y, 3);
    }

    [Fact]
    public void CrouchShrinksSlowsAndBlocksJumpUntilReleased()
    {
        Open("TestScene");
        GameObject player = Find("Player");
        PlayerMovement movement = player.GetComponent<PlayerMovement>();
        Play(Repeat("C", 20));
        // Holding crouch halves the GFX scale (1.2 to 0.6), the capsule height (2.197025 to
        // 1.0985125) and the velocity field (10 to 5), as the values after release show.
        Assert.Equal(0.6f, Find("GFX").transform.localScale.y);
        Assert.Equal(1.0985125f, player.GetComponent<CapsuleCollider>().height);
        Assert.Equal(5f, Field<float>(movement, "velocity"));
        float crouched = player.transform.position.y;
        Play("C Space");
        Play(Repeat("C", 10));
        // Space pressed with C still held leaves the height unchanged, so no jump starts while
        // crouched.
        Assert.Equal(crouched, player.transform.position.y, 3);

        // Two lines with no key held end the crouch.
        Play("", "");
        Assert.Equal(1.2f, Find("GFX").transform.localScale.y);
        Assert.Equal(2.197025f, player.GetComponent<CapsuleCollider>().height);
        Assert.Equal(10f, Field<float>(movement, "velocity"));
    }

    [Fact]
    public void LookTurnsBodyTiltsCameraWithinSixtyDegreesAndLocksCursor()
    {
        Open("TestScene");
        Transform camera = Find("Main Camera").transform;
        Play("MouseX=5");
        // MouseX=5 turns the body 15 degrees, three degrees for each unit.
        Assert.Equal(15f, Find("Player").transform.rotation.eulerAngles.y, 2);
        Play("MouseY=5");
        // MouseY=5 tilts the camera to 345, that is -15 degrees, so a positive MouseY tilts it up.
        Assert.Equal(345f, camera.localEulerAngles.x, 2);
        Play(Repeat("MouseY=50", 3));
        // Three lines of 50 would tilt 450 degrees, but the pitch stops at -60 (shown as 300), and
        // the other way it stops at +60.
        Assert.Equal(300f, camera.localEulerAngles.x, 2);
        Play(Repeat("MouseY=-50", 3));
        Assert.Equal(60f, camera.localEulerAngles.x, 2);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.False(Cursor.visible);
    }

    [Fact]
    public void TakeDamageShowsHealthTurnsRedBelowThirtyAndKillsAtZero()
    {
        Open("SimpleLevel");
        PlayerHealth health = Get<PlayerHealth>("Player");
        TMP_Text text = Get<TMP_Text>("HealthText");
        health.TakeDamage(70f);
        Play("");
        // At exactly 30 health the text stays white, and at 25 it turns red, so red begins below
        // 30.
        Assert.Equal("30", text.text);
        Assert.Equal(Color.white, text.color);
        health.TakeDamage(5f);
        Play("");
        Assert.Equal("25", text.text);
        Assert.Equal(Color.red, text.color);
        health.TakeDamage(25f);
        // Reaching zero turns the death camera on at once, while the player object is gone only
        // after the next frame.
        Assert.True(Find("DeathCamera").activeSelf);
        Play("");
        Assert.Null(Find("Player"));
    }

    [Fact]
    public void EnemyInRangeTurnsToPlayerAndShootsBulletsThatVanish()
    {
        Open("SimpleLevel");
        Transform enemy = Find("Enemy").transform;
        int bullets = 0;
        for (int frame = 0; frame < 60; frame++)
        {
            Play("");
            GameObject bullet = Find("EnemyBullet(Clone)");
            if (bullet != null)
            {
                bullets++;
                Vector3 toPlayer = (Find("Player").transform.position - enemy.position).normalized;
                // Any bullet must fly within 0.01 of the unit direction to the player and be gone
                // one frame later; the 60 frames hold exactly one shot.
                Assert.True(Vector3.Distance(bullet.GetComponent<Rigidbody>().velocity.normalized, toPlayer) < 0.01f);
                Play("");
                Assert.Null(Find("EnemyBullet(Clone)"));
            }
        }
        Assert.Equal(1, bullets);
        // The enemy turns only about y, to a yaw of about 211.
        Assert.Equal(0f, enemy.rotation.eulerAngles.x);
        Assert.Equal(211f, enemy.rotation.eulerAngles.y, 0);

        // A hundred S lines walk the player out of range, after which no bullet appears and the
        // yaw stays where it was.
        Play(Repeat("S", 100));
        float yaw = enemy.rotation.eulerAngles.y;
        for (int frame = 0; frame < 60; frame++)
        {
            Play("");
            Assert.Null(Find("EnemyBullet(Clone)"));
        }
        Assert.Equal(yaw, enemy.rotation.eulerAngles.y);
    }
}
