using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
public class H13Scratch
{
    readonly ITestOutputHelper o;
    public H13Scratch(ITestOutputHelper o) { this.o = o; }
    [Fact]
    public void Dump()
    {
        Engine.Log = s => o.WriteLine(s);
        Play.Start("ADTest");
        foreach (var p in Engine.FindAll<Transform>()) o.WriteLine(GameHost.PathOf(p) + " " + p.gameObject.activeSelf + " " + string.Join(",", p.GetComponents<Component>().Select(c => c.GetType().Name)));
        var pre = Resources.Load<GameObject>("Prefabs/UI/PopupDialogController");
        foreach (var t in pre.GetComponentsInChildren<Transform>(true)) o.WriteLine("PREFAB " + GameHost.PathOf(t) + " " + t.gameObject.activeSelf);
    }
}
