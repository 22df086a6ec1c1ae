/*
 * Checks the debug console, the drag helpers and 3D touch input in a scene host. The host feeds
 * simulated mouse position, buttons and touches through SetMouse, SetMouseButton and SetTouches,
 * and advances frames with Step and Run. Each test wires private fields by name with Host.Set,
 * calls Host.Play, then acts and asserts positions, text or event counts. TouchInput3D's static
 * events are unsubscribed in a finally block so that handlers don't outlive the test.
 */
using System;
using FenlaDor;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ValtaRio.FenlaDor;
using Xunit;

namespace Game.Tests
{
    public class ConsoleAndInputTests : SceneTest
    {
        [Fact]
        public void DebugConsoleShowsColouredLogsTogglesDragsCopiesAndStopsListening()
        {
            var console = Make("console").AddComponent<DebugConsole>();
            var logText = Make("log").AddComponent<Text>();
            var toggleable = Make("toggleable");
            var panel = Make("panel");
            Host.Set(console, "logText", logText);
            Host.Set(console, "toggleable", toggleable);
            Host.Set(console, "consolePanel", panel.transform);
            Host.Set(console, "scrollbar", Make("scroll").AddComponent<Scrollbar>());
            foreach (var image in new[] { "textBackground", "sliderBackground", "sliderHandle" })
                Host.Set(console, image, Make(image).AddComponent<Image>());
            Host.Set(console, "showPresentation", false);
            Host.Play();
            Host.Step();

            Debug.Log("hello");
            Debug.LogError("boom");
            // ChangeAlpha between logs must leave the text alone. Each entry gets a "> " prefix
            // and a newline, errors are wrapped in a #FF9B9B colour tag and warnings in yellow.
            console.ChangeAlpha();
            Debug.LogWarning("careful");
            Assert.Equal("> hello\n<color=#FF9B9B>> boom</color>\n<color=yellow>> careful</color>\n", logText.text);

            console.ToggleConsole();
            Assert.False(toggleable.activeSelf);

            // The mouse sits at (100,100) when Drag starts. Moving it to (130,90) with the button
            // held must move the panel by the same delta, (30,-10). After release, further mouse
            // moves leave the panel in place.
            Host.SetMouse(new Vector2(100, 100));
            Host.Step();
            console.Drag();
            Host.SetMouseButton(0, true);
            Host.SetMouse(new Vector2(130, 90));
            Host.Step();
            Assert.Equal(new Vector3(30, -10, 0), panel.transform.position);
            Host.SetMouseButton(0, false);
            Host.Step();
            Host.SetMouse(new Vector2(500, 500));
            Host.Step();
            Assert.Equal(new Vector3(30, -10, 0), panel.transform.position);

            // Copying is expected to put the whole log text on the clipboard.
            console.CopyLog();
            Assert.Equal(logText.text, UniClipboard.GetText());

            // After the console is destroyed, a new log must not change the text, so the console
            // must have stopped listening.
            UnityEngine.Object.Destroy(console.gameObject);
            Host.Step();
            var before = logText.text;
            Debug.Log("after");
            Assert.Equal(before, logText.text);
        }

        [Fact]
        public void DraggableFollowsTheMouseAndNoDragScrollRectIgnoresDrags()
        {
            var draggable = Make("card").AddComponent<Draggable>();
            var content = Make("content").AddComponent<RectTransform>();
            var scroll = Make("scroll").AddComponent<ScrollRect>();
            var noDrag = Make("noDrag").AddComponent<NoDragScrollRect>();
            var frozen = Make("frozen").AddComponent<RectTransform>();
            scroll.content = content;
            noDrag.content = frozen;
            Host.Play();

            // Once Drag is called, the card follows the held mouse to (40,60) and stays there
            // after release.
            draggable.Drag();
            Host.SetMouseButton(0, true);
            Host.SetMouse(new Vector2(40, 60));
            Host.Step();
            Assert.Equal(new Vector3(40, 60, 0), draggable.transform.position);
            Host.SetMouseButton(0, false);
            Host.Step();
            Host.SetMouse(new Vector2(0, 0));
            Host.Step();
            Assert.Equal(new Vector3(40, 60, 0), draggable.transform.position);

            // The same upward drag of 25 moves a plain ScrollRect's content but must leave the
            // NoDragScrollRect's content at zero.
            var drag = new PointerEventData { delta = new Vector2(0, 25) };
            scroll.OnDrag(drag);
            noDrag.OnDrag(drag);
            Assert.Equal(new Vector2(0, 25), content.anchoredPosition);
            Assert.Equal(Vector2.zero, frozen.anchoredPosition);
        }

        [Fact]
        public void TouchInput3DStartsOnAHitReportsTheEndAndIgnoresMisses()
        {
            var camera = Make("camera").AddComponent<Camera>();
            camera.tag = "MainCamera";
            camera.transform.position = new Vector3(0, 0, -10);
            var board = Make("board");
            // The mask set below has only bit 8, which matches this layer.
            board.layer = 8;
            board.AddComponent<BoxCollider>().size = new Vector3(4, 4, 1);
            var input = Make("input").AddComponent<TouchInput3D>();
            Host.Set(input, "layerMask3D", (LayerMask)(1 << 8));
            var second = Make("second").AddComponent<TouchInput3D>();
            int starts = 0, ends = 0, moves = 0;
            Action start = () => starts++, end = () => ends++, move = () => moves++;
            TouchInput3D.OnInputStart += start;
            TouchInput3D.OnInputEnd += end;
            TouchInput3D.OnInputMoved += move;
            try
            {
                Host.Play();
                Host.Step();
                // The second TouchInput3D is expected to be destroyed, leaving the first as the
                // single instance.
                Assert.False(second);
                Assert.Same(input, TouchInput3D.instance);

                // A press at (0,0) is expected to miss the board, so no start is raised.
                Host.SetMouse(new Vector2(0, 0));
                Host.SetMouseButton(0, true);
                Host.Step();
                Assert.Equal(0, starts);
                Host.SetMouseButton(0, false);
                Host.Step();

                // A press at (540,960) is expected to hit the board. Its box is 1 deep and centred
                // on the origin, so the front face seen from the camera at z = -10 is at z = -0.5,
                // hence (0,0,-0.5).
                Host.SetMouse(new Vector2(540, 960));
                Host.SetMouseButton(0, true);
                Host.Step();
                Host.Run(0.5f);
                var mouseMoves = moves;
                Assert.True(mouseMoves > 0);
                Assert.Equal(new Vector3(0, 0, -0.5f), TouchInput3D.GetRuntimePosition3D());
                Host.SetMouseButton(0, false);
                Host.Step();
                Assert.Equal((1, 1), (starts, ends));
                Assert.Equal(new Vector3(0, 0, -0.5f), TouchInput3D.GetStartPosition3D());
                // The press was held over Run(0.5), so the duration must fall between 0.5 and
                // 0.55.
                Assert.InRange(input.GetInputDuration(), 0.5f, 0.55f);

                // An x offset of 5000 is expected to push the press off the board, so no new start
                // is raised.
                input.SetOffset3D(new Vector2(5000, 0));
                Host.SetMouseButton(0, true);
                Host.Step();
                Assert.Equal(1, starts);
                Host.SetMouseButton(0, false);
                input.SetOffset3D(Vector2.zero, false);

                // Each Began adds a start and Canceled adds an end. After the later Moved and
                // Ended, the totals are 3 starts, 3 ends and exactly one more move than the mouse
                // run gave.
                foreach (var phase in new[] { TouchPhase.Began, TouchPhase.Canceled, TouchPhase.Began })
                {
                    Host.SetTouches(new Touch { position = new Vector2(540, 960), phase = phase });
                    input.TouchUpdate();
                }
                Host.SetTouches(new Touch { position = new Vector2(540, 960), phase = TouchPhase.Moved });
                input.TouchUpdate();
                Host.SetTouches(new Touch { position = new Vector2(540, 960), phase = TouchPhase.Ended });
                input.TouchUpdate();
                Assert.Equal((3, 3, mouseMoves + 1), (starts, ends, moves));
            }
            finally
            {
                TouchInput3D.OnInputStart -= start;
                TouchInput3D.OnInputEnd -= end;
                TouchInput3D.OnInputMoved -= move;
            }
        }
    }
}
