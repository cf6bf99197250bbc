// Job 1: the boot as the start does it; job 22: the helpers that rest on the engine's maths.
using System.Collections.Generic;
using Sky.CameraControll;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace MrAsghar2.Tests
{
    public class BootTests : GameTest
    {
        [Fact]
        public void FirstStartGrantsOnceAndAFinishedStoryGoesToTheMainMenu()
        {
            // A first boot with no save goes to the first story scene and grants 500 coins, 9
            // energy, 1500 fuel and 1 pChip, which a fresh SaveLoadService reads back from the
            // save.
            var props = Boot().playerPropertyService;
            Assert.Equal("sce_dastani_01", SceneManager.GetActiveScene().name);
            Assert.Equal((500, 9, 1500f, 1), (props.GetItValue("coin"), props.GetItValue("energy"), props.GetFatValue("fuel", 0f), props.GetItValue("pChip")));
            Assert.Equal(500, new SaveLoadService().LoadProperty("coin", 0));
            Assert.True(props.TryConsumeItValue("coin", 200));

            // The second boot must find 300 coins, so the grant is not repeated and the spend of
            // 200 survives Reset.
            StubHost.Reset();
            props = Boot().playerPropertyService;
            Assert.Equal((300, 9), (props.GetItValue("coin"), props.GetItValue("energy")));

            StubHost.Reset();
            // With the story flagged done, the boot skips it and goes to the main menu.
            PlayerPrefs.SetInt("dastani_01_completed", 1);
            Boot();
            Assert.Equal("sce_MainMenu", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void InputServiceFollowsOnlyTheLastBeganFinger()
        {
            var input = Boot().inputService;
            var log = new List<string>();
            input.touchBegan += (p, id) => log.Add("began " + id);
            input.touchMoved += (p, id) => log.Add("moved " + id);
            input.touchEnded += (p, id) => log.Add("ended " + id);
            // Both fingers begin in one frame and each gets a began event, but only finger 2, the
            // last to begin, gets moved and ended events.
            Input.SetTouches(new Touch { fingerId = 1, phase = TouchPhase.Began }, new Touch { fingerId = 2, phase = TouchPhase.Began });
            StubHost.Frame();
            Input.SetTouches(new Touch { fingerId = 1, phase = TouchPhase.Moved }, new Touch { fingerId = 2, phase = TouchPhase.Moved });
            StubHost.Frame();
            Input.SetTouches(new Touch { fingerId = 1, phase = TouchPhase.Ended }, new Touch { fingerId = 2, phase = TouchPhase.Ended });
            StubHost.Frame();
            Assert.Equal(new[] { "began 1", "began 2", "moved 2", "ended 2" }, log);
        }

        [Fact]
        public void FollowerReachesItsTargetInsideTheCameraBounds()
        {
            var bounds = new GameObject("Bounds").AddComponent<BoxCollider>();
            bounds.size = new Vector3(40, 1, 20);
            var target = new GameObject("Car").transform;
            var camObject = new GameObject("Camera");
            // The camera object stays inactive while the Follower's fields are set, so it wakes
            // with them in place.
            camObject.SetActive(false);
            camObject.transform.position = new Vector3(0, 10, 0);
            camObject.transform.rotation = Quaternion.Euler(90, 0, 0);
            var cam = camObject.AddComponent<Camera>();
            var follower = camObject.AddComponent<Follower>();
            follower.cam = cam;
            follower.followObj = target;
            follower.boundryCollider = bounds;
            bool reached = false;
            follower.OnReachFollowObj = () => reached = true;
            camObject.SetActive(true);
            StubHost.Frame();

            // The bounds are 40 wide and 20 deep about the origin, so x = 30 lies outside: the
            // camera stops with its view edge on x = 20, at 20 minus its half-width, while z = 2
            // lies inside and is reached exactly.
            target.position = new Vector3(30, 0, 2);
            Assert.True(StubHost.RunUntil(() => reached, 10f));
            float halfW = cam.orthographicSize * cam.aspect;
            Assert.Equal(20 - halfW, camObject.transform.position.x, 2);
            Assert.Equal(2f, camObject.transform.position.z, 2);
        }
    }
}
