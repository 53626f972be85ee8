using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The window and panel layer, run in this process.
/// </summary>
[Collection("engine")]
public class PanelTests
{
    static readonly List<string> Log = new List<string>();

    class RecordingPanel : UIPanel
    {
        protected override void OnCreate() { base.OnCreate(); Log.Add(name + ".OnCreate"); }
        protected override void OnDisplay() { base.OnDisplay(); Log.Add(name + ".OnDisplay"); }
        public override void OnShut() { base.OnShut(); Log.Add(name + ".OnShut"); }
    }

    static void Back()
    {
        StandIn.PressKey(KeyCode.Escape);
        StandIn.Frame();
    }

    [Fact]
    public void PanelsAreCreatedOnceAndTheBackKeyClosesTheTopPanelFirst()
    {
        InProcess.FreshData();
        Log.Clear();
        GameObject root = new GameObject("Canvas_Test");
        root.SetActive(false);
        HWindowBase window = root.AddComponent<UIMainWindow>();
        foreach (string name in new[] { "A", "B" })
        {
            GameObject panel = new GameObject(name);
            panel.SetActive(false);
            panel.transform.SetParent(root.transform);
            panel.AddComponent<RecordingPanel>();
        }
        new GameObject("UIController").AddComponent<UIController>();
        window.Display();
        window.OpenChildPanel("A");
        window.OpenChildPanel("B");
        window.GetChildPanel("A").Shut();
        window.OpenChildPanel("A");
        StandIn.Frame();
        Assert.Equal(new[] { "A.OnCreate", "A.OnDisplay", "B.OnCreate", "B.OnDisplay", "A.OnShut", "A.OnDisplay" }, Log);
        Assert.Equal(2, window.GetActiveChildCount());

        Back();
        Assert.Equal("A.OnShut", Log[Log.Count - 1]);
        Assert.Equal("B", window.PeekPanel().name);
        Back();
        Assert.Equal(0, window.GetActiveChildCount());
        Assert.True(root.activeSelf);
        Back();
        Assert.False(root.activeSelf);
        Assert.Equal(0, HWindowManager.Instance.GetActiveWindowCount());
        Back();
        Assert.Empty(StandIn.Exceptions);
    }
}
