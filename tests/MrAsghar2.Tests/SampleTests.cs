// Job 21, the framework samples: OpenUi's SampleUiManager over two windows and a modal, driven by
// the window and modal buttons inside them, and OpenFramework's MyGameContext with its services.
using System.Linq;
using OpenUi;
using OpenUi.Transition;
using UnityEngine;
using Xunit;
using AudioType = OpenAudio.AudioType;

namespace MrAsghar2.Tests
{
    /// <summary>
    /// These tests drive the OpenUi and OpenFramework samples on StubHost frames. Any exception
    /// raised during those frames is collected in StubHost.exceptions and checked at the end.
    /// </summary>
    public class SampleTests : GameTest
    {
        // A view with a button of the given kind under it (the Button first, as ODButton needs it).
        static T Child<T>(Component view) where T : ODButton
        {
            var go = new GameObject(typeof(T).Name);
            go.transform.SetParent(view.transform);
            go.AddComponent<UnityEngine.UI.Button>();
            return go.AddComponent<T>();
        }

        [Fact]
        public void WindowAndModalButtonsChangeTheWindowShowTheModalAndCloseIt()
        {
            // Only the shop gets its window type set. The main window keeps its default, which is
            // the MainMenu that ChangeWindowButton targets.
            var main = new GameObject("MainMenu").AddComponent<SampleWindow>();
            var shop = new GameObject("ShopMenu").AddComponent<SampleWindow>();
            shop.windowType = SampleWindowType.ShopMenu;
            var modal = new GameObject("PopUp").AddComponent<SampleModal>();
            modal.transition = TransitionType.scale;
            // The modal starts inactive, so showing it is what turns it on, and it starts with a
            // scale transition.
            modal.gameObject.SetActive(false);
            var showModal = Child<ShowModalButton>(main);  // shows SamplePopUp
            var toMain = Child<ChangeWindowButton>(shop);   // changes to MainMenu
            var close = Child<CloseParentModal>(modal);
            var hide = Child<OpenUi.Button.HideModalButton>(main);   // hides SamplePopUp
            var manager = new SampleUiManager(new UiManagerSetting { windows = { main, shop }, modals = { modal } });

            // ChangeWindow turns on only the chosen window and turns the other one off.
            manager.ChangeWindow(SampleWindowType.ShopMenu);
            Assert.True(shop.gameObject.activeSelf);
            Assert.False(main.gameObject.activeSelf);
            Tap(toMain.GetComponent<UnityEngine.UI.Button>());
            Assert.True(main.gameObject.activeSelf);
            Assert.False(shop.gameObject.activeSelf);

            Tap(showModal.GetComponent<UnityEngine.UI.Button>());
            // The modal is active at once, and after half a second its scale transition has
            // reached full size.
            Assert.True(modal.gameObject.activeSelf);
            StubHost.Run(0.5f);
            Assert.Equal(Vector3.one, modal.transform.localScale);
            Tap(close.GetComponent<UnityEngine.UI.Button>());
            // After one frame the modal is still active, because it stays on until the closing
            // transition ends within the next 0.5 seconds.
            StubHost.Frame();
            Assert.True(modal.gameObject.activeSelf);
            StubHost.Run(0.5f);
            Assert.False(modal.gameObject.activeSelf);
            Tap(showModal.GetComponent<UnityEngine.UI.Button>());
            StubHost.Run(0.5f);
            // The hide button sits on the main window, not in the modal, and it ends the same way
            // as the close button.
            Tap(hide.GetComponent<UnityEngine.UI.Button>());
            StubHost.Run(0.5f);
            Assert.False(modal.gameObject.activeSelf);
            Assert.Empty(StubHost.exceptions);
        }

        [Fact]
        public void MyGameContextBecomesReadyRunsTheIntroAndTestersQKeyPlaysAudio()
        {
            var contextObject = new GameObject("Context");
            bool ready = false;
            var context = contextObject.AddComponent<MyGameContext>();
            context.OnReady += () => ready = true;
            // RunUntil steps frames until ready becomes true or 5 seconds pass, and it returns
            // false on a timeout.
            Assert.True(StubHost.RunUntil(() => ready, 5f));
            // Single throws unless exactly one AudioSource on the context holds that clip, so each
            // clip name must map to one source.
            AudioSource Source(string clip) => contextObject.GetComponents<AudioSource>().Single(s => s.clip.name == clip);
            Assert.True(Source("main_theme").isPlaying);
            Assert.True(Source("main_theme").loop);
            // The service registered under IAudioService<AudioType> must be the sample's
            // MyAudioService.
            Assert.IsType<MyAudioService>(context.GetService<OpenFramework.IAudioService<AudioType>>());

            new GameObject("Tester").AddComponent<Tester>();
            StubHost.Frame();
            // Without Q held, audio1 does not play. Holding Q for one frame then starts it.
            Assert.False(Source("audio1").isPlaying);
            Input.SetKey(KeyCode.Q, true);
            StubHost.Frame();
            Assert.True(Source("audio1").isPlaying);
            Assert.Empty(StubHost.exceptions);
        }
    }
}
