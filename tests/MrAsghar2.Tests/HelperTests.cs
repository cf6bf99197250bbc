// Job 22, the camera and screen helpers as a scene holds them: the map camera's pan and bounds,
// the rotator, the off-screen indicators, the credits auto-scroll, the horizontal mover, the minigame
// camera's shake and height move, and the road tiles.
using Sky.CameraControll;
using Sky.Indicator;
using Sky.RotatorTool;
using UnityEngine;
using UnityEngine.Tilemaps;
using UnityEngine.UI;
using Xunit;

namespace MrAsghar2.Tests
{
    public class HelperTests : GameTest
    {
        // The map's camera: tagged main, high above the ground and looking down, inside a 40 x 20 box.
        static BoxCollider MapCamera(out Camera cam)
        {
            // The box is centred on the origin, so the camera's view may reach X ±20 and Z ±10;
            // the pan and boundary cases state their limits as these half extents less the view's
            // half width (orthographicSize × aspect) and half height (orthographicSize), so they
            // hold for any screen size.
            var bounds = new GameObject("Bounds").AddComponent<BoxCollider>();
            bounds.size = new Vector3(40, 1, 20);
            var go = new GameObject("Main Camera") { tag = "MainCamera" };
            go.transform.position = new Vector3(0, 10, 0);
            go.transform.rotation = Quaternion.Euler(90, 0, 0);
            cam = go.AddComponent<Camera>();
            return bounds;
        }

        /// <summary>
        /// Compares within a thousandth of a unit, so float rounding from rotations and clamps does
        /// not fail the check; the message shows both vectors.
        /// </summary>
        static void Near(Vector3 expected, Vector3 actual) { Assert.True(Vector3.Distance(expected, actual) < 1e-3f, expected + " != " + actual); }

        static void Drag(TouchPhase phase, float dx = 0, float dy = 0)
        {
            // One touch for finger 0, then exactly one frame, so each call is one sample of the
            // gesture.
            Input.SetTouches(new Touch { fingerId = 0, phase = phase, deltaPosition = new Vector2(dx, dy) });
            StubHost.Frame();
        }

        [Fact]
        public void PanDragsTheMapCameraAgainstTheFingerInsideItsBoundsUntilTheTouchEnds()
        {
            BoxCollider bounds = MapCamera(out Camera cam);
            cam.gameObject.AddComponent<Pan>().boundryCollider = bounds;
            // One frame before any touch lets the Pan component start before the gesture begins.
            StubHost.Frame();

            Drag(TouchPhase.Began);
            // A 192-pixel drag to the left is expected to move the camera one unit to the right,
            // against the finger; the following 10-pixel drag is expected to leave it where it is.
            Drag(TouchPhase.Moved, -192);
            Near(new Vector3(1, 10, 0), cam.transform.position);
            Drag(TouchPhase.Moved, -10);
            Near(new Vector3(1, 10, 0), cam.transform.position);
            // Thirty large diagonal drags would carry the camera well past the box, so it must
            // come to rest where the view's right and far edges meet the box: X 20 - halfW, Z 10 -
            // orthographicSize, Y still 10.
            for (int i = 0; i < 30; i++) Drag(TouchPhase.Moved, -192, -108);
            float halfW = cam.orthographicSize * cam.aspect;
            Near(new Vector3(20 - halfW, 10, 10 - cam.orthographicSize), cam.transform.position);

            // After Ended, a drag the other way must not move the camera, so a Moved sample after
            // the touch has ended is ignored.
            Drag(TouchPhase.Ended);
            Drag(TouchPhase.Moved, 192, 108);
            Near(new Vector3(20 - halfW, 10, 10 - cam.orthographicSize), cam.transform.position);
            Assert.Empty(StubHost.exceptions);
        }

        [Fact]
        public void CameraBoundryPullsAMovedCameraBackInsideTheBox()
        {
            BoxCollider bounds = MapCamera(out Camera cam);
            // With the box moved to X 5 its X range is -15..25 and Z stays -10..10, so a camera
            // thrown to (100, 10, -100) is expected back at the near-right corner: X 25 - halfW, Z
            // -10 + orthographicSize, Y untouched.
            bounds.transform.position = new Vector3(5, 0, 0);
            cam.gameObject.AddComponent<CameraBoundry>().boundryCollider = bounds;
            StubHost.Frame();

            cam.transform.position = new Vector3(100, 10, -100);
            StubHost.Frame();
            Near(new Vector3(25 - cam.orthographicSize * cam.aspect, 10, -10 + cam.orthographicSize), cam.transform.position);
        }

        [Fact]
        public void RotatorTurnsEachObjectByItsAmountAboutTheAxisOfItsSpaceAndStops()
        {
            // Under a tilted parent, a World rotation turns about the world's Y, not the child's own Y.
            var parent = new GameObject("Tilted").transform;
            // Turning the parent 90 degrees about Z lays the child's own Y axis along the world's
            // X axis, so a Self turn would tip its forward out of the horizontal plane; staying in
            // the XZ plane shows World space was used.
            parent.rotation = Quaternion.Euler(0, 0, 90);
            var world = new GameObject("World").transform;
            world.SetParent(parent);
            // This object has no parent, so its own Y and the world's coincide; it is turned the
            // other way, in Self space.
            var local = new GameObject("Local").transform;
            var rotator = new Rotator();
            rotator.Rotate(new RotatorSettings(Axis.Y, 90, 45, true, Space.World), world);
            rotator.Rotate(new RotatorSettings(Axis.Y, -90, -45, false, Space.Self), local);

            for (int i = 0; i < 90; i++)
            {
                StubHost.Frame();
                // The rotator is a plain object, so it only moves its objects when RotateUpdate is
                // called, here once after each frame.
                rotator.RotateUpdate();
                // After the 30th frame the world object is halfway, 45 degrees from +Z towards +X;
                // after all 90 it faces +X and the other object, turned -90, faces -X.
                if (i == 29) Near(new Vector3(0.7071f, 0, 0.7071f), world.forward);
            }
            Near(Vector3.right, world.forward);
            Near(Vector3.left, local.forward);
        }

        [Fact]
        public void IndicatorsControllerGivesEachTargetOneArrowShownOnlyWhileItIsOffScreen()
        {
            var cam = new GameObject("Camera").AddComponent<Camera>();
            cam.transform.position = new Vector3(0, 0, -10);
            // The prefab gets its Image and OffScreenIndicator here, so the arrows found under the
            // canvas carry both.
            GameObject prefab = Resources.Load<GameObject>("OffScreenIndicator");
            prefab.AddComponent<Image>();
            var controller = new GameObject("Indicators").AddComponent<IndicatorsController>();
            controller.indicatorPrefab = prefab.AddComponent<OffScreenIndicator>();
            controller.canvas = new GameObject("Canvas").AddComponent<Canvas>();
            controller.myCamera = cam;
            var far = new GameObject("Far spot").transform;
            // X -40 lies far to the left of a camera ten units back from the origin, while the
            // near spot stays at the origin, in view.
            far.position = new Vector3(-40, -3, 0);
            var near = new GameObject("Near spot").transform;

            // instance is already set once the component has been added; far is added twice, and
            // the second add must not make a second arrow.
            IndicatorsController.instance.AddTarget(far);
            IndicatorsController.instance.AddTarget(near);
            IndicatorsController.instance.AddTarget(far);
            StubHost.Frame();

            // Exactly two arrows are expected, in the order added; only the far one's Image is
            // shown, and it sits in the left half of the screen, the side its target is on.
            OffScreenIndicator[] arrows = controller.canvas.GetComponentsInChildren<OffScreenIndicator>();
            Assert.Equal(new[] { far, near }, new[] { arrows[0].target, arrows[1].target });
            Assert.Equal((true, false), (arrows[0].GetComponent<Image>().enabled, arrows[1].GetComponent<Image>().enabled));
            Assert.True(arrows[0].transform.position.x < Screen.width / 2f);
            Assert.Empty(StubHost.exceptions);
        }

        [Fact]
        public void AutoScrollWaitsScrollsDownWrapsToTheTopAndPausesWhileDragged()
        {
            var go = new GameObject("Credits");
            // Kept inactive while the component goes on, so the ScrollRect it comes with can be
            // placed at the top (normalized Y 1) before it wakes.
            go.SetActive(false);
            var auto = go.AddComponent<ScrollRectAutoScroll>();
            var scroll = go.GetComponent<ScrollRect>();
            scroll.normalizedPosition = new Vector2(0, 1);
            go.SetActive(true);

            // At 2.9 s the list still sits at the top; by 3.9 s it has scrolled down into
            // 0.7..0.8.
            StubHost.Run(2.9f);
            Assert.Equal(1f, scroll.verticalNormalizedPosition);
            StubHost.Run(1f);
            Assert.InRange(scroll.verticalNormalizedPosition, 0.7f, 0.8f);
            // A drag freezes the position; after it ends the list stays put for 1.4 s and is
            // moving again by 2 s.
            auto.OnBeginDrag(null);
            float held = scroll.verticalNormalizedPosition;
            StubHost.Run(2f);
            Assert.Equal(held, scroll.verticalNormalizedPosition);
            auto.OnEndDrag(null);
            StubHost.Run(1.4f);
            Assert.Equal(held, scroll.verticalNormalizedPosition);
            StubHost.Run(0.6f);
            Assert.True(scroll.verticalNormalizedPosition < held);
            // Scrolling on, the value must at some point rise above where it was held: it has run
            // to the bottom and jumped back near the top, above 0.95.
            Assert.True(StubHost.RunUntil(() => scroll.verticalNormalizedPosition > held, 4f));
            Assert.True(scroll.verticalNormalizedPosition > 0.95f);

            StubHost.Run(1f);
            // Disabling and enabling again puts the list back at the very top.
            go.SetActive(false);
            go.SetActive(true);
            Assert.Equal(new Vector2(0, 1), scroll.normalizedPosition);
        }

        [Fact]
        public void HorizToPointMoverSlidesAlongXAtItsSpeedAndEndsOnThePoint()
        {
            var mover = new GameObject("Mover").AddComponent<HorizToPointMover>();
            mover.transform.position = new Vector3(5, 1, 0);
            // Eight units at speed 4: after 1 s X is 5 - 4 = 1 while Y stays 1; by 2.5 s the mover
            // sits exactly on the point, Y included, with no overshoot.
            mover.MoveTo(new Vector3(-3, 2, 0), 4);
            StubHost.Run(1f);
            Near(new Vector3(1, 1, 0), mover.transform.position);
            StubHost.Run(1.5f);
            Assert.Equal(new Vector3(-3, 2, 0), mover.transform.position);
        }

        [Fact]
        public void CameraInfoEndsATimedShakeAndEasesTheCameraDownWithTheFarLayer()
        {
            var layers = new BackgroundLayer[5];
            // Each layer's myTransform points at its own transform; layer 4 is the far layer whose
            // height the move is checked against.
            for (int i = 0; i < 5; i++) (layers[i] = new GameObject("layer").AddComponent<BackgroundLayer>()).myTransform = layers[i].transform;
            var env = new GameObject("Environment").AddComponent<Minigame.Environment>();
            // Disabled, so its own frame updates do not run.
            env.enabled = false;
            env.layers = layers;
            var go = new GameObject("Main Camera");
            // Built inactive so the CameraInfo fields are wired before it wakes.
            go.SetActive(false);
            var info = go.AddComponent<CameraInfo>();
            (info.cam, info.cameraTransform, info.cameraAnimator) = (go.AddComponent<Camera>(), go.transform, go.AddComponent<Animator>());
            go.SetActive(true);
            // A left edge of -5 × aspect means a view half height of 5 around X 0.
            Assert.Equal(-5 * Screen.width / (float)Screen.height, info.CameraBounds.xMin, 3);

            // A 0.5 s shake still holds the animator's shake flag at 0.4 s and has cleared both it
            // and IsShaking by 0.6 s.
            info.Shake(0.5f);
            StubHost.Run(0.4f);
            Assert.True(info.cameraAnimator.GetBool("shake"));
            StubHost.Run(0.2f);
            Assert.False(info.IsShaking || info.cameraAnimator.GetBool("shake"));

            // Half a second in, the camera is halfway to -2.33 (-1.165) and the far layer at -7.9;
            // by 1.1 s both have arrived, at -2.33 and -10.
            info.MoveTo(-2.33f);
            StubHost.Run(0.5f);
            Assert.Equal(-1.165f, go.transform.position.y, 2);
            Assert.Equal(-7.9f, layers[4].transform.localPosition.y, 2);
            StubHost.Run(0.6f);
            Assert.Equal(-2.33f, go.transform.position.y, 3);
            Assert.Equal(-10f, layers[4].transform.localPosition.y, 2);
        }

        [Fact]
        public void RoadTileTakesItsSpriteFromItsFourNeighboursAndRefreshesTheRoadAroundIt()
        {
            var road = ScriptableObject.CreateInstance<RoadTile>();
            var sprites = new Sprite[15];
            // Fifteen distinct sprite names make the chosen one visible by name.
            for (int i = 0; i < 15; i++) sprites[i] = new Sprite { name = "road" + i };
            SetField(road, "roadSprites", sprites);
            var map = new ITilemap();
            foreach (var (x, y) in new[] { (0, 0), (-1, 0), (1, 0), (0, 1), (5, 5), (1, 1) }) map.SetTile(new Vector3Int(x, y, 0), road);
            // The plain Tile below (0, 0) is a tile but not a road, so it must not count as a
            // neighbour.
            map.SetTile(new Vector3Int(0, -1, 0), new Tile());

            string Sprite(int x, int y)
            {
                var data = new TileData();
                road.GetTileData(new Vector3Int(x, y, 0), map, ref data);
                return data.sprite.name;
            }
            // Each expected sprite follows the road neighbours left, right, above and below: (0,
            // 0) has left, right and above; (-1, 0) only right; (1, 0) left and above; (5, 5)
            // none; (1, 1) left and below.
            Assert.Equal(new[] { "road7", "road0", "road13", "road14", "road12" }, new[] { Sprite(0, 0), Sprite(-1, 0), Sprite(1, 0), Sprite(5, 5), Sprite(1, 1) });

            // Refreshing (0, 0) is expected to queue five positions, none of them the plain
            // Tile's.
            road.RefreshTile(new Vector3Int(0, 0, 0), map);
            Assert.Equal(5, map.refreshed.Count);
            Assert.DoesNotContain(new Vector3Int(0, -1, 0), map.refreshed);
        }
    }
}
