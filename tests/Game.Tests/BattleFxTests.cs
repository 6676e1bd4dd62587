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
                GameObject ground = Scenes.Add("Ground", null, typeof(BoxCollider));
                ground.layer = LayerMask.NameToLayer("Ground");
                ground.GetComponent<BoxCollider>().size = new Vector3(10, 1, 10);
                ground.transform.position = new Vector3(0, -0.5f, 0);
                Scenes.Add("Wall", null, typeof(BoxCollider)).transform.position = new Vector3(-7, 0, 0);
                agent = Scenes.Add("Bot", null, typeof(NavMeshAgent)).GetComponent<NavMeshAgent>();
                var control = Scenes.Add("AI", null, typeof(AIControlTest)).GetComponent<AIControlTest>();
                Scenes.Set(control, "agent", agent);
                Scenes.Set(control, "mainCamera", camera);
                Scenes.Set(control, "groundLayer", (LayerMask)LayerMask.GetMask("Ground"));
            });
            Frames(1);
            EngineHost.ClickMouse(camera.WorldToScreenPoint(new Vector3(3, 0, -2)));
            Frames(1);
            Assert.True(agent.destination == new Vector3(3, 0, -2));

            // The wall is not on the ground layer: a click on it leaves the destination as it was.
            EngineHost.ClickMouse(camera.WorldToScreenPoint(new Vector3(-7, 0.5f, 0)));
            Frames(1);
            Assert.True(agent.destination == new Vector3(3, 0, -2));
        }

        [Fact]
        public void ParticleCullingPausesAndHidesOutOfViewAndRestoresWhenDisabled()
        {
            CustomParticleCulling culling = null;
            ParticleSystem fx = null;
            Renderer glow = null;
            Camera camera = null;
            EngineHost.Build(() =>
            {
                camera = MainCamera(Vector3.zero, Vector3.zero);
                fx = Scenes.Add("Flame", null, typeof(ParticleSystem), typeof(CustomParticleCulling)).GetComponent<ParticleSystem>();
                glow = Scenes.Add("Glow", fx.transform, typeof(MeshRenderer)).GetComponent<Renderer>();
                culling = fx.GetComponent<CustomParticleCulling>();
                culling.target = fx;
                culling.cullingRadius = 2f;
            });
            Frames(1);
            GameObject viewer = new GameObject("Viewer");
            viewer.transform.position = new Vector3(0, 0, 50);
            culling.SetCulllingGroup(viewer.transform);
            Assert.True(fx.isPlaying);
            Assert.True(glow.enabled);

            camera.transform.rotation = Quaternion.Euler(0, 180, 0);
            Frames(1);
            Assert.True(fx.isPaused);
            Assert.False(glow.enabled);
            camera.transform.rotation = Quaternion.identity;
            Frames(1);
            Assert.True(fx.isPlaying);
            Assert.True(glow.enabled);

            camera.transform.rotation = Quaternion.Euler(0, 180, 0);
            Frames(1);
            culling.enabled = false;
            Assert.True(fx.isPlaying);
            Assert.True(glow.enabled);
            Frames(1);
            Assert.True(glow.enabled);
        }

        [Fact]
        public void SnapshotRendersTheTargetIntoTheChosenTextureAndTakesTheCameraBack()
        {
            var textures = new[] { new RenderTexture(64, 64, 16), new RenderTexture(64, 64, 16) };
            MechSnapshotControl snapshot = null;
            Camera camera = null;
            EngineHost.Build(() =>
            {
                GameObject root = Scenes.Add("Snapshot", null, typeof(MechSnapshotControl));
                camera = Scenes.Add("Mech Camera", root.transform, typeof(Camera)).GetComponent<Camera>();
                snapshot = root.GetComponent<MechSnapshotControl>();
                Scenes.Set(snapshot, "snapshots", textures);
                Scenes.Set(snapshot, "mechCamera", camera);
                Scenes.Set(snapshot, "cameraOffset", new Vector3(0, 2, 5));
                Scenes.Set(snapshot, "cameraRotation", new Vector3(0, 180, 0));
            });
            Assert.Same(snapshot, MechSnapshotControl.Instance);
            var mech = new GameObject("Mech");
            mech.transform.position = new Vector3(10, 0, 0);
            snapshot.StartCoroutine(snapshot.TakeSnapshot(1, mech.transform));
            Assert.Same(camera, textures[1].renderedBy);
            Assert.Equal(new Vector3(10, 2, 5), textures[1].renderedFrom);
            Assert.Null(textures[0].renderedBy);
            Assert.Same(mech.transform, camera.transform.parent);
            Frames(1);
            Assert.Same(snapshot.transform, camera.transform.parent);

            // A second instance gives way to the first one, which survives a scene load.
            GameObject second = null;
            EngineHost.Build(() => second = Scenes.Add("Snapshot", null, typeof(MechSnapshotControl)));
            Frames(1);
            Assert.True(second == null);
            Assert.Same(snapshot, MechSnapshotControl.Instance);
        }
    }
}
