/*
 * Tests for the game's UI behaviours, each building its objects inside LoadScene so fields are set
 * before Awake, then driving them with key presses through the event system's input actions. Set,
 * Add and On assemble objects and write their fields by name. List builds a scroll list with its
 * row prefab, and Rows, Labels and FirstText read it back. Pair and Act wrap listeners into the
 * event-pair and dialog-action types. Probe and the calls lists record which listeners ran and in
 * what order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.sources.@global.input;
using Assets.sources.@global.input.ui;
using Assets.sources.levels.music;
using Assets.sources.ui;
using Assets.sources.ui.modal;
using Assets.sources.ui.scroll;
using PataRoad.Core.Rhythm;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    public class UiTests : EngineTest
    {
        /// <summary>
        /// Listener target for UIActionEventMap pairs; each call is recorded as the sender object's
        /// name plus the action's name, so a test sees both which map fired and for which action.
        /// </summary>
        public class Probe : MonoBehaviour
        {
            public readonly List<string> Calls = new List<string>();

            public void Hit(Object sender, InputAction.CallbackContext c) => Calls.Add(sender.name + " " + c.action.name);
        }

        /// <summary>
        /// f alternates field name and value: Set(rect, "_content", content, "_viewport", view)
        /// writes two fields. An odd count throws IndexOutOfRangeException when f[i + 1] is read.
        /// The target is returned so calls can nest.
        /// </summary>
        internal static T Set<T>(T target, params object[] f)
        {
            for (int i = 0; i < f.Length; i += 2)
            {
                Host.SetField(target, (string)f[i], f[i + 1]);
            }
            return target;
        }

        /// <summary>
        /// The new object is named after the component type, which is why Probe records the sender
        /// as "UIActionEventMap". A null parent leaves the object at the root.
        /// </summary>
        internal static T Add<T>(Transform parent, params object[] f) where T : Component
        {
            var go = new GameObject(typeof(T).Name);
            go.transform.SetParent(parent);
            return Set(go.AddComponent<T>(), f);
        }

        /// <summary>
        /// Puts the new component on the same GameObject as c, as a behaviour beside the Button or
        /// ScrollRect it is given.
        /// </summary>
        internal static T On<T>(Component c, params object[] f) where T : Component => Set(c.gameObject.AddComponent<T>(), f);

        internal static GameObject Selected => EventSystem.current.currentSelectedGameObject;

        // A menu's scroll list: rows 30 high, label first child, in a viewport 100 high.
        internal static T List<T>(Type data, out InputScroll scroll, out GameObject row) where T : Component
        {
            var rect = Add<ScrollRect>(null);
            scroll = On<InputScroll>(rect);
            var view = Add<RectTransform>(rect.transform);
            view.sizeDelta = new Vector2(0, 100);
            var content = Add<RectTransform>(rect.transform);
            Set(rect, "_content", content, "_viewport", view);
            // The row prefab combines a Toggle, the list's data component and InputScrollElement.
            // Its label is added as the first child, which Labels reads with GetChild(0).
            row = Host.Prefab("Row", typeof(RectTransform), typeof(Toggle), data, typeof(InputScrollElement));
            ((RectTransform)row.transform).sizeDelta = new Vector2(0, 30);
            var label = Host.Prefab("Label", typeof(TextMeshProUGUI));
            label.transform.SetParent(row.transform);
            var template = Set(row.GetComponent<InputScrollElement>(), "_label", label.GetComponent<TextMeshProUGUI>(), "_toggle", row.GetComponent<Toggle>());
            // The returned list shares the ScrollRect's object and gets a toggle group, the row
            // template, content as the parent for new rows, and a text inside content.
            return On<T>(rect, "_toggleGroup", On<ToggleGroup>(rect), "_template", template, "_appendTarget", content,
                "_firstText", Add<TextMeshProUGUI>(content));
        }

        internal static InputScrollElement[] Rows(Component list) => list.GetComponentsInChildren<InputScrollElement>();

        internal static IEnumerable<string> Labels(Component list) =>
            Rows(list).Select(r => r.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text);

        /// <summary>
        /// includeInactive is true, so a hidden text is still found; index 0 is the first one in
        /// hierarchy order.
        /// </summary>
        internal static TextMeshProUGUI FirstText(Component list) => list.GetComponentsInChildren<TextMeshProUGUI>(true)[0];

        /// <summary>
        /// The persistent listener calls method by name on target with the sender and callback
        /// context, and the event type decides which UI action triggers it.
        /// </summary>
        private static UIActionEventPairMeta Pair(UIEventType type, Object target, string method)
        {
            var e = new UnityEvent<Object, InputAction.CallbackContext>();
            Host.AddPersistentListener(e, target, method);
            return Set(new UIActionEventPairMeta(), "_eventType", type, "_onPerformed", e);
        }

        /// <summary>
        /// Each action appends its button name to calls, so a test can check which dialog answers
        /// ran and in what order.
        /// </summary>
        private static DialogActionMap Act(string name, bool first, bool cancel, List<string> calls)
        {
            var e = new UnityEvent();
            e.AddListener(() => calls.Add(name));
            return Set(new DialogActionMap(), "_buttonName", name, "_firstSelect", first, "_isCancelAction", cancel, "_action", e);
        }

        [Fact]
        public void ResultLoggerColoursLinesAndClears()
        {
            var text = Add<TextMeshProUGUI>(null);
            var log = Add<ResultLogger>(null, "_resultText", text, "_normalText", Color.white, "_errorText", new Color(1, 0, 0));
            log.Append("a");
            log.AppendError("b");
            // Each line is wrapped in its colour as six-digit hex RGB with no alpha, and lines are
            // joined by \n with no trailing newline.
            Assert.Equal("<color=#FFFFFF>a</color>\n<color=#FF0000>b</color>", text.text);
            // After Clear the next line starts a fresh text, with no leading newline.
            log.Clear();
            log.Append("c");
            Assert.Equal("<color=#FFFFFF>c</color>", text.text);
        }

        [Fact]
        public void LinkOpenerOpensUrlOnClick()
        {
            Button button = null;
            LoadScene(() =>
            {
                MakeEventSystem();
                button = Add<Button>(null);
                On<LinkOpener>(button, "_url", "https://x.org");
            });
            button.Select();
            // Capturing after selection means only output caused by the submit is checked.
            var output = Capture();
            Host.PressKey("<Keyboard>/enter");
            Assert.Contains("open URL https://x.org", output.ToString());
        }

        [Fact]
        public void SelectOnLoadFocusesItsSelectable()
        {
            Button button = null;
            LoadScene(() =>
            {
                MakeEventSystem();
                Add<Button>(null);
                // SelectOnLoad sits on the second button, so the selection comes from the
                // component and not from creation order.
                On<SelectOnLoad>(button = Add<Button>(null));
            });
            Assert.Same(button.gameObject, Selected);
        }

        [Fact]
        public void SelectedMaterialChangerSwapsWhileSelected()
        {
            Material normal = new Material(), lit = new Material();
            Button button = null, other = null;
            TextMeshProUGUI label = null;
            LoadScene(() =>
            {
                MakeEventSystem();
                other = Add<Button>(null);
                label = Add<TextMeshProUGUI>(null, "_fontMaterial", normal);
                button = Add<Button>(null);
                On<SelectedMaterialChanger>(button, "_target", label, "_selectedMaterial", lit);
            });
            button.Select();
            Assert.Same(lit, label.fontMaterial);
            // Moving the selection elsewhere puts back the material the label had before.
            other.Select();
            Assert.Same(normal, label.fontMaterial);
        }

        [Fact]
        public void DialogDisablesItsGroupUntilAnswered()
        {
            var calls = new List<string>();
            Button open = null, off = null;
            TextMeshProUGUI title = null;
            Dialog dialog = null;
            DialogOpener opener = null;
            LoadScene(() =>
            {
                MakeEventSystem();
                var group = Add<ModalGroup>(null);
                var menu = Add<RectTransform>(group.transform);
                Set(group, "_targetTransform", menu);
                open = Add<Button>(menu);
                // This button starts non-interactable; the check after closing shows the group
                // restores each button's earlier state instead of enabling all of them.
                off = Add<Button>(menu, "_interactable", false);
                title = Add<TextMeshProUGUI>(null);
                dialog = Add<Dialog>(null, "_title", title, "_content", Add<TextMeshProUGUI>(null));
                On<TextMeshProUGUI>(Add<Button>(dialog.transform));
                // "No" is chosen first on opening, and "Yes" is the action run by Cancel.
                var model = Set(new DialogModel(), "_title", "Quit?", "_map", new[] { Act("Yes", false, true, calls), Act("No", true, false, calls) });
                Host.AddPersistentListener(open.onClick, opener = On<DialogOpener>(open, "_modalGroup", group, "_targetDialog", dialog, "_model", model), "OpenDialog");
            });
            open.Select();
            Host.PressKey("<Keyboard>/enter");
            Assert.Equal("Quit?", title.text);
            Assert.False(open.interactable);
            Assert.Equal("No", Selected.GetComponent<TextMeshProUGUI>().text);
            // Submitting "No" runs its action and closes the dialog, giving back interactivity and
            // selection to the menu.
            Host.PressKey("<Keyboard>/enter");
            Assert.True(open.interactable);
            Assert.False(off.interactable);
            Assert.Same(open.gameObject, Selected);
            Assert.False(dialog.gameObject.activeSelf);
            // Reopens the dialog from the still-selected open button; Cancel then runs "Yes" and
            // closes it.
            Host.PressKey("<Keyboard>/enter");
            dialog.Cancel();
            Assert.False(dialog.gameObject.activeSelf);
            Assert.Equal(new[] { "No", "Yes" }, calls);
            // A model with no cancel action: Cancel only closes.
            Set(opener, "_model", Set(new DialogModel(), "_map", new[] { Act("Ok", true, false, calls) }));
            Host.PressKey("<Keyboard>/enter");
            dialog.Cancel();
            // No entry is added, because the new model has no cancel action.
            Assert.Equal(new[] { "No", "Yes" }, calls);
        }

        [Fact]
        public void ScrollListSelectsRowsAndScrollsThemIntoView()
        {
            MusicThemeDisplay list = null;
            InputScroll scroll = null;
            LoadScene(() =>
            {
                MakeEventSystem();
                list = List<MusicThemeDisplay>(typeof(MusicScrollElementData), out scroll, out _);
            });
            var clip = AudioClip.Create("c", 1, 1, 8000, false);
            // Six themes, T0 to T5, all built on the same clip.
            var themes = "012345".Select(n => MusicSetModel.ValidateAndCreate("T" + n, clip, clip, clip, clip)).ToList();
            list.UpdateContents(themes);
            scroll.Init();
            Host.Step(0.01f);
            Assert.Equal(themes.Select(t => t.Name), Labels(list));
            // Showing rows does not set a current model; SetCurrentAsSelected does.
            Assert.Null(list.CurrentModel);
            list.SetCurrentAsSelected();
            Assert.Same(themes[0], list.CurrentModel);
            var content = scroll.GetComponent<ScrollRect>().content;
            var rows = Rows(list);
            // Rows are 30 high in a 100-high viewport. Row 5 ends at 180, so showing it takes
            // offset 180 - 100 = 80. Row 1 starts at 30, above the view, so the offset drops to
            // 30. Row 2 spans 60 to 90, already inside 30 to 130, so nothing moves.
            foreach (var (row, y) in new[] { (5, 80f), (1, 30f), (2, 30f) })
            {
                rows[row].GetComponent<Toggle>().Select();
                Assert.Equal(y, content.anchoredPosition.y);
            }
            // Enter submits the selected row 2, which SetCurrentAsSelected then reports.
            Host.PressKey("<Keyboard>/enter");
            list.SetCurrentAsSelected();
            Assert.Same(themes[2], list.CurrentModel);
            // Once the scroll is marked not ready, selecting row 5 leaves the offset at 30.
            scroll.MarkAsNotReady();
            rows[5].GetComponent<Toggle>().Select();
            Assert.Equal(30f, content.anchoredPosition.y);
            // With row 5 still selected, the list shrinks to four themes, and the current model is
            // expected to be the last of them.
            list.UpdateContents(themes.Take(4), false);
            list.SetCurrentAsSelected();
            Assert.Same(themes[3], list.CurrentModel);
        }

        [Fact]
        public void UIActionEventMapRunsItsPairsWhileEnabled()
        {
            Probe probe = null;
            UIActionEventMap map = null;
            LoadScene(() =>
            {
                MakeEventSystem();
                probe = Add<Probe>(null);
                map = Add<UIActionEventMap>(null, "_pairs", new[] { UIEventType.Submit, UIEventType.Cancel, UIEventType.Pause }
                    .Select(t => Pair(t, probe, "Hit")).ToArray());
            });
            // Enter, escape and p trigger Submit, Cancel and Pause in turn, one per pair.
            foreach (var key in new[] { "enter", "escape", "p" })
            {
                Host.PressKey("<Keyboard>/" + key);
            }
            Assert.Equal(new[] { "UIActionEventMap Submit", "UIActionEventMap Cancel", "UIActionEventMap Pause" }, probe.Calls);
            map.enabled = false;
            Host.PressKey("<Keyboard>/p");
            map.enabled = true;
            Host.PressKey("<Keyboard>/p");
            // Four calls means the press while disabled was ignored and only the press after
            // re-enabling was added.
            Assert.Equal(4, probe.Calls.Count);
        }
    }
}
