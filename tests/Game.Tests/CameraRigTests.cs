/*
 * Tests the camera rig with a frame loop that the test steps by hand. PlayerLoop.Reset clears the
 * scene and each RunFrame advances one frame, so a blend or an obstacle pull-in can be checked
 * between frames. One test blends a camera onto the rig's pose over half a second and waits for
 * the callback that returns the rig. The other puts a collider marked as an obstacle between the
 * rig and its look point, then watches the camera move in and back out.
 */
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    public class CameraRigTests
    {
        [Fact]
        public void TheRigBlendsItsCameraToItsPose()
        {
            PlayerLoop.Reset();
            CameraFS rig = new GameObject("rig").AddComponent<CameraFS>();
            rig.PositionAndLook(new Vector3(0f, 10f, -10f), Vector3.zero);
            Camera camera = new GameObject("camera").AddComponent<Camera>();
            camera.transform.position = new Vector3(5f, 2f, 0f);
            camera.fieldOfView = 30f;
            CameraFS done = null;

            rig.BlendToCamera(camera, 0.5f, r => done = r);
            PlayerLoop.RunFrame();
            // One frame in, the camera has left its start but the check needs only that it moved
            // toward the pose.
            Assert.NotEqual(new Vector3(0f, 10f, -10f), camera.transform.position);
            // Forty frames are taken as enough to finish the 0.5 s blend and fire the callback
            // with the rig.
            for (int i = 0; i < 40; i++) PlayerLoop.RunFrame();

            Assert.Same(rig, done);
            Assert.Equal(0f, (camera.transform.position - new Vector3(0f, 10f, -10f)).magnitude, 3);
            // The blend also moves the field of view, from the camera's own 30 to 60.
            Assert.Equal(60f, camera.fieldOfView, 3);
            Assert.Equal(rig.transform.forward.z, camera.transform.forward.z, 3);
        }

        [Fact]
        public void AnObstacleBetweenPullsTheCameraIn()
        {
            PlayerLoop.Reset();
            CameraFS rig = new GameObject("rig").AddComponent<CameraFS>();
            rig.PositionAndLook(new Vector3(0f, 0f, -10f), Vector3.zero);
            Camera camera = new GameObject("camera").AddComponent<Camera>();
            rig.SetCameraImmediate(camera);
            GameObject wall = new GameObject("wall");
            wall.transform.position = new Vector3(0f, 0f, -5f);
            wall.AddComponent<BoxCollider>().size = new Vector3(4f, 4f, 0.2f);
            wall.AddComponent<CameraObstacle>();
            PlayerLoop.RunFrame();
            // The wall's faces sit at z = -5.1 and -4.9, so -3.9 lies on the look point's side of
            // the wall; the camera is pulled past the obstacle, not stopped in front of it.
            Assert.Equal(-3.9f, camera.transform.position.z, 2);
            wall.SetActive(false);
            for (int i = 0; i < 40; i++) PlayerLoop.RunFrame();
            // Once the wall is inactive it no longer blocks, and within 40 frames the camera
            // returns to the rig's distance at z = -10.
            Assert.Equal(-10f, camera.transform.position.z, 2);
        }
    }
}
