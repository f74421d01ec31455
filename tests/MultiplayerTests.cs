/*
 * Checks multiplayer messaging. Hits on traffic go out as "hit;" messages, and a received hit
 * hides the matching car. The player's state goes out as one "state;" message per fixed step. A
 * received state creates or moves a single remote car, whose flags, wheels and rank are then read.
 * The room manager's sentMessages and ReceiveFromOpponent stand at the two ends.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class MultiplayerTests : GameTest
{
    /// <summary>
    /// A race in multiplayer, with the room manager that the garage keeps across scenes.
    /// </summary>
    GooglePlayManager StartMultiplayer()
    {
        OpenGarage();
        // The mode is set before StartRace so that the race starts as a multiplayer race.
        GameManager.SetGameMode(GameManager.enGameMode.Multiplayer);
        StartRace();
        return GooglePlayManager.Instance;
    }

    static CarAI TrafficCar(int n)
    {
        return GameObject.Find("Traffic" + n).GetComponent<CarAI>();
    }

    [Fact]
    public void TrafficHitIsSentAndAReceivedHitRemovesThatCar()
    {
        GooglePlayManager room = StartMultiplayer();
        CarAI hit = TrafficCar(1);
        hit.maxSpeed = 0f;
        hit.transform.position = new Vector3(0f, 0f, 6f);
        // Waits at most 120 frames for the parked car, 6 ahead in the player's path, to be hit.
        // The sent index is one more than the car's number, so Traffic1 gives "hit;2".
        for (int i = 0; i < 120 && !room.sentMessages.Contains("hit;2"); i++)
        {
            Engine.RunFrames(1);
        }
        Assert.False(hit.gameObject.activeSelf);
        Engine.RunFrames(3);
        // Takes only state messages after the hit. Field 6 is 1 in the first and back to 0 in the
        // next, so the flag lasts one step.
        List<string> states = room.sentMessages.SkipWhile(m => m != "hit;2").Where(m => m.StartsWith("state;")).ToList();
        Assert.Equal("1", states[0].Split(';')[6]);
        Assert.Equal("0", states[1].Split(';')[6]);
        // A non-numeric index, an extra field and an out-of-range index are each ignored, so five
        // traffic cars stay active.
        room.ReceiveFromOpponent("hit;x");
        room.ReceiveFromOpponent("hit;4;1");
        room.ReceiveFromOpponent("hit;99");
        Assert.Equal(5, Object.FindObjectsOfType<CarAI>().Length);
        // By the same offset of one, index 4 names Traffic3.
        room.ReceiveFromOpponent("hit;4");
        Assert.False(Shown("Traffic3"));
        Assert.Equal(4, Object.FindObjectsOfType<CarAI>().Length);
    }

    /// <summary>
    /// Sent: "state;car;x;y;z;crash;club;boost;handle" each fixed step, in multiplayer only.
    /// </summary>
    [Fact]
    public void PlayerStateIsSentEachStepAndTheOtherPlayersStateDrivesTheirCar()
    {
        OpenGarage();
        GooglePlayManager room = GooglePlayManager.Instance;
        List<string> sent = room.sentMessages;
        StartRace();
        Input("wait 0.5");
        Assert.Empty(sent);
        GameManager.SetGameMode(GameManager.enGameMode.Multiplayer);
        RoarCar car = StartRace();
        int before = sent.Count;
        Input("wait 1");
        // One second at 50 fixed steps per second gives 50 messages.
        Assert.Equal(before + 50, sent.Count);
        Input("wait 2");
        Input("axis Fire1 1");
        Input("axis Horizontal 0.5");
        Input("axis Vertical -1");
        Input("wait 0.2");
        string[] state = sent[sent.Count - 1].Split(';');
        // The position fields 2 to 4 are skipped; the other fields must match exactly.
        Assert.Equal(new[] { "state", "G6", "1", "0", "1", "22.5" }, state.Where((f, i) => i < 2 || i > 4));
        // The car moves on after the last message, so it is at most 0.5 ahead of the sent z.
        Assert.InRange(car.transform.position.z - float.Parse(state[4], CultureInfo.InvariantCulture), 0f, 0.5f);

        // A state with too few fields creates no remote car.
        room.ReceiveFromOpponent("state;RS;1");
        Assert.Null(Object.FindObjectOfType<RtmPlayerSync>());
        room.ReceiveFromOpponent("state;RS;1;0;30;1;0;1;0.5");
        RtmPlayerSync other = Object.FindObjectOfType<RtmPlayerSync>();
        Assert.Equal("RS", other.name);
        Assert.Equal(new Vector3(1f, 0f, 30f), other.transform.position);
        Assert.True(other.GetFlag(RtmPlayerSync.Flag.crash) && other.GetFlag(RtmPlayerSync.Flag.boost));
        Assert.False(other.GetFlag(RtmPlayerSync.Flag.club));
        Assert.Equal(0.5f, other.GetHandle());
        // A later state, even one naming another car, updates the same remote object instead of
        // adding one.
        room.ReceiveFromOpponent("state;GT;-1;0;40;0;1;0;-0.5");
        Assert.Same(other, Object.FindObjectsOfType<RtmPlayerSync>().Single());
        Assert.Equal(new Vector3(-1f, 0f, 40f), other.transform.position);
        Assert.True(other.GetFlag(RtmPlayerSync.Flag.club));
        Assert.False(other.GetFlag(RtmPlayerSync.Flag.crash) || other.GetFlag(RtmPlayerSync.Flag.boost));
        Assert.Equal(-0.5f, other.GetHandle());

        StartRace();
        // In a new race, an unknown car name falls back to the default car.
        room.ReceiveFromOpponent("state;F1;0;0;5;0;0;0;0");
        Assert.Equal(CarRepository.DefaultCar, Object.FindObjectOfType<RtmPlayerSync>().name);
    }

    [Fact]
    public void RemoteCarShowsFlagsRollsAndSteersItsWheelsAndTheRank()
    {
        GooglePlayManager room = StartMultiplayer();
        // The remote car is at z 30 with every flag set, ahead of the player at the start, hence
        // rank 2/2.
        room.ReceiveFromOpponent("state;GT;0;0;30;1;1;1;0.5");
        RemoteCar remote = Object.FindObjectOfType<RemoteCar>();
        Engine.RunFrames(1);
        Material body = remote.bodyRender.materials[0];
        Assert.Equal(3f, body.GetFloat("_Intensity"));
        Assert.True(remote.club.isPlaying);
        Assert.True(remote.speedBoost.activeSelf);
        Assert.Equal("2/2", remote.rank.text);
        // The front wheels turn toward the 0.5 handle over several frames, so one frame leaves
        // them partway.
        Assert.InRange(remote.轮前左.localEulerAngles.y, 0.001f, 0.4f);
        remote.club.Stop();
        // The club flag stays set, but the stopped sound stays stopped. Clearing crash and boost
        // turns the intensity and the boost off.
        room.ReceiveFromOpponent("state;GT;0;0;30.1;0;1;0;0.5");
        Engine.RunFrames(1);
        Assert.False(remote.club.isPlaying);
        Assert.Equal(0f, body.GetFloat("_Intensity"));
        Assert.False(remote.speedBoost.activeSelf);
        // Moving 0.1 along z rolls the rear wheels to 20 degrees, and with no new state they roll
        // no further.
        Assert.Equal(20f, remote.轮后左.localEulerAngles.x, 2);
        Input("wait 1");
        Assert.Equal(20f, remote.轮后左.localEulerAngles.x, 2);
        Assert.Equal(0.5f, remote.轮前右.localEulerAngles.y, 2);
        // Once the remote car drops behind, the player leads within 3 seconds.
        room.ReceiveFromOpponent("state;GT;0;0;-10;0;0;0;0.5");
        Input("wait 3");
        Assert.Equal("1/2", remote.rank.text);
    }
}
