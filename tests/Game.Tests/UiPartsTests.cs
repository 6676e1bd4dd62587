/*
 * Tests four standalone UI components: the loading tip rotator, the promo countdown, the spinner
 * and the hit-point HUD. Each is built on its own with EngineHost.Build, with its private fields
 * set through Scenes.Set. Each test drives its component through public calls and by stepping time
 * with EngineHost.Run or Frames, then reads the result off the built objects.
 */
using DraraVan;
using Example;
using TurboSquad;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class UiPartsTests : GameTest
    {
        [Fact]
        public void LoadingTipsAdvanceWrapAndHideTheImageForTextOnlyTips()
        {
            // The same texture serves the first and third tips; the second tip has none.
            var texture = new RenderTexture(4, 4, 0) { name = "tip-art" };
            LoadingScreenGameTip tips = null;
            RawImage image = null;
            Text text = null;
            EngineHost.Build(() =>
            {
                GameObject root = Scenes.Ui("Tips", null, typeof(LoadingScreenGameTip));
                image = Scenes.Ui("Image", root.transform, typeof(RawImage)).GetComponent<RawImage>();
                text = Scenes.Ui("Text", root.transform, typeof(Text)).GetComponent<Text>();
                tips = root.GetComponent<LoadingScreenGameTip>();
                Scenes.Set(tips, "tips", new[]
                {
                    new GameTipPack { Texture = texture, Tip = "first" },
                    new GameTipPack { Tip = "second" },
                    new GameTipPack { Texture = texture, Tip = "" }
                });
                Scenes.Set(tips, "displayTexture", image);
                Scenes.Set(tips, "displayTip", text);
                // Each tip stays for one second before the next one shows.
                Scenes.Set(tips, "tipStayTime", 1f);
            });
            Frames(1);
            // A random tip is shown at start; only the second one has no image.
            Assert.Equal(text.text != "second", image.enabled);

            while (text.text != "first") tips.NextTip();
            // The tip after "first" is "second", which has no texture, so the image is disabled.
            tips.NextTip();
            Assert.Equal("second", text.text);
            Assert.False(image.enabled);
            // After 1.05 s the rotator reaches the third tip: its empty text leaves the label
            // reading "second", while its texture re-enables the image.
            EngineHost.Run(1.05f, 0.05f);
            Assert.True(image.enabled);
            Assert.Equal("second", text.text);
            // Another 1.05 s wraps past the last tip back to "first".
            EngineHost.Run(1.05f, 0.05f);
            Assert.Equal("first", text.text);
            // Stepping back from "first" wraps to the third tip, and stepping back again reaches
            // "second".
            tips.PreviousTip();
            tips.PreviousTip();
            Assert.Equal("second", text.text);
            Assert.False(image.enabled);
        }

        [Fact]
        public void PromoCountsDownInMinutesAndClosesAtZero()
        {
            VehiclePromo promo = null;
            Text time = null;
            EngineHost.Build(() =>
            {
                GameObject root = Scenes.Ui("Promo", null, typeof(VehiclePromo));
                promo = root.GetComponent<VehiclePromo>();
                Scenes.Set(promo, "promoTitle", Scenes.Ui("Title", root.transform, typeof(Text)).GetComponent<Text>());
                time = Scenes.Ui("Time", root.transform, typeof(Text)).GetComponent<Text>();
                Scenes.Set(promo, "promoTime", time);
            });
            // 90061 s is 1 day, 1 hour, 1 minute and 1 second; the seconds are not shown.
            promo.Init("SALE", 90061);
            Assert.Equal("1D 1H 1M ", time.text);
            promo.Init("SALE", 61);
            EngineHost.Run(1.5f, 0.25f);
            // 61 s less 1.5 s leaves 59.5 s, which is under a minute, so it shows as < 1M.
            Assert.Equal("< 1M", time.text);
            EngineHost.Run(61f, 0.5f);
            // When the countdown reaches zero, the promo hides itself.
            Assert.False(promo.gameObject.activeSelf);
        }

        [Fact]
        public void UiRotateTurnsByItsRateAndRestartsWhenEnabledAgain()
        {
            GameObject spinner = null;
            EngineHost.Build(() =>
            {
                spinner = Scenes.Ui("Spinner", null, typeof(UIRotate));
                Scenes.Set(spinner.GetComponent<UIRotate>(), "perRotateAngle", new Vector3(0, 0, 90));
            });
            // With a rate of 90 on z, half a second turns it by up to 45 degrees; the lower bound
            // allows for frame timing.
            EngineHost.Run(0.5f, 0.1f);
            Assert.InRange(spinner.transform.localEulerAngles.z, 35f, 45.5f);
            spinner.SetActive(false);
            spinner.SetActive(true);
            // Disabling and re-enabling resets the rotation to identity.
            Assert.Equal(Quaternion.identity, spinner.transform.localRotation);
        }

        [Fact]
        public void HitPointHudColoursByShareAndIsRemoved()
        {
            AttachmentHitpointHUD hud = null;
            Renderer marker = null;
            // A shared material lets the test confirm that colouring leaves the shared material
            // unchanged.
            var shared = new Material("hud");
            EngineHost.Build(() =>
            {
                GameObject part = Scenes.Add("Part", null, typeof(AttachmentHitpointHUD));
                marker = Scenes.Add("Marker", part.transform, typeof(MeshRenderer)).GetComponent<Renderer>();
                marker.sharedMaterial = shared;
                hud = part.GetComponent<AttachmentHitpointHUD>();
                Scenes.Set(hud, "HUD", new[] { marker });
            });
            // A share of 0.9 gives green, 0.67 yellow and 0.2 red, each at alpha 0.75.
            hud.SetHUDColor(0.9f);
            Assert.Equal(new Color(0, 1, 0, 0.75f), marker.material.color);
            // Reading Renderer.material gives the marker its own copy, so the shared material
            // stays white.
            Assert.Equal(Color.white, shared.color);
            hud.SetHUDColor(0.67f);
            Assert.Equal(new Color(1, 1, 0, 0.75f), marker.material.color);
            hud.SetHUDColor(0.2f);
            Assert.Equal(new Color(1, 0, 0, 0.75f), marker.material.color);
            Assert.True(marker.enabled);
            // A share of zero disables the marker's renderer instead of colouring it.
            hud.SetHUDColor(0f);
            Assert.False(marker.enabled);

            hud.RemoveHUD();
            // RemoveHUD deactivates the marker at once, and the marker is destroyed by the next
            // frame.
            Assert.False(marker.gameObject.activeSelf);
            Frames(1);
            // Unity's == treats a destroyed object as null.
            Assert.True(marker == null);
        }
    }
}
