/*
 * Builds small scenes by hand with EngineHost.Build and checks two game components on their own:
 * AIControlTest, which sends a nav agent to where a mouse click meets the ground layer, and
 * MechSnapshotControl, which keeps only its first instance.
 */
using Example;
using TurboSquad;
using TurboSquad.AI;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

namespace Game.Tests
{
    public class BattleFxTests : GameTest
    {
        /// <summary>
        /// The tag makes this the camera Camera.main returns; the rotation (90, 0, 0) used below
        /// points it straight down.
        /// </summary>
        static Camera MainCamera(Vector3 position, Vector3 euler)
        {
            GameObject cam = Scenes.Add("Main Camera", null, typeof(Camera));
            cam.tag = "MainCamera";
            cam.transform.position = position;
            cam.transform.rotation = Quaternion.Euler(euler);
            return cam.GetComponent<Camera>();
        }

        [Fact]
        public void AiControlTestSendsTheAgentToAClickedGroundPoint()
        {
            NavMeshAgent agent = null;
            Camera camera = null;
            EngineHost.Build(() =>
            {
                camera = MainCamera(new Vector3(0, 10, 0), new Vector3(90, 0, 0));
                // A 10 × 1 × 10 box centred at y -0.5 has its top face at y 0 and spans -5 to 5 in
                // x and z. The click target (3, 0, -2) therefore lies on it, while the wall at x
                // -7 lies outside it.
                GameObject ground = Scenes.Add("Ground", null, typeof(BoxCollider));
                ground.layer = LayerMask.NameToLayer("Ground");
                ground.GetComponent<BoxCollider>().size = new Vector3(10, 1, 10);
                ground.transform.position = new Vector3(0, -0.5f, 0);
                Scenes.Add("Wall", null, typeof(BoxCollider)).transform.position = new Vector3(-7, 0, 0);
                agent = Scenes.Add("Bot", null, typeof(NavMeshAgent)).GetComponent<NavMeshAgent>();
                var control = Scenes.Add("AI", null, typeof(AIControlTest)).GetComponent<AIControlTest>();
                // The control's private fields are set by name, including a mask of only the
                // Ground layer.
                Scenes.Set(control, "agent", agent);
                Scenes.Set(control, "mainCamera", camera);
                Scenes.Set(control, "groundLayer", (LayerMask)LayerMask.GetMask("Ground"));
            });
            Frames(1);
            // The click is made at the screen point where the camera sees (3, 0, -2).
            EngineHost.ClickMouse(camera.WorldToScreenPoint(new Vector3(3, 0, -2)));
            Frames(1);
            Assert.True(agent.destination == new Vector3(3, 0, -2));

            // The wall is not on the ground layer: a click on it leaves the destination as it was.
            EngineHost.ClickMouse(camera.WorldToScreenPoint(new Vector3(-7, 0.5f, 0)));
            Frames(1);
            Assert.True(agent.destination == new Vector3(3, 0, -2));
        }

        [Fact]
        public void ASecondSnapshotControlGivesWayToTheFirst()
        {
            MechSnapshotControl snapshot = null;
            EngineHost.Build(() => snapshot = Scenes.Add("Snapshot", null, typeof(MechSnapshotControl)).GetComponent<MechSnapshotControl>());
            GameObject second = null;
            // The second control comes in a separate build, so it starts while the first is
            // already the instance. After one frame its object is destroyed and Instance still
            // gives the first.
            EngineHost.Build(() => second = Scenes.Add("Snapshot", null, typeof(MechSnapshotControl)));
            Frames(1);
            Assert.True(second == null);
            Assert.Same(snapshot, MechSnapshotControl.Instance);
        }
    }
}
