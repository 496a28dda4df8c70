using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from an empty scene with a Canvas as the start makes it, and steps frames.
public class TestLineTests
{
 private const string Outline = "0,0,0|300,0,0|300,200,0|0,200,0";

 public TestLineTests()
 {
  Engine.Clear();
  new GameObject("Canvas").AddComponent<CanvasScaler>().referenceResolution = new Vector2(1920, 1080);
 }

 // Runs that many frames of 1/60 s.
 private static void Run(int frames)
 {
  for (int i = 0; i < frames; i++)
  {
   Engine.Step(1 / 60f);
  }
 }

 private static void Near(Vector3 expected, Vector3 actual)
 {
  Assert.True(Vector3.Distance(expected, actual) < 0.01f, "expected " + expected + ", got " + actual);
 }

 // A LineRenderer's points relative to the map, which may be sliding.
 private static List<Vector3> Points(TestLine tl, string line)
 {
  LineRenderer lr = WJUtils.FindComponent<LineRenderer>(tl.gameObject, line);
  return Enumerable.Range(0, lr.positionCount).Select(i => lr.GetPosition(i) - tl.transform.position).ToList();
 }

 // The corner markers: the map's childless children named by their index.
 private static List<Transform> Markers(TestLine tl)
 {
  return Enumerable.Range(0, tl.transform.childCount).Select(i => tl.transform.GetChild(i))
   .Where(t => t.childCount == 0 && int.TryParse(t.name, out _)).ToList();
 }

 private static void NearAll(Vector3[] expected, IEnumerable<Vector3> actual)
 {
  Assert.Equal(expected.Length, actual.Count());
  foreach (var pair in expected.Zip(actual))
  {
   Near(pair.First, pair.Second);
  }
 }

 private static readonly Vector3[] InsetCorners =
 {
  new Vector3(1.08f, 1.08f, 0), new Vector3(298.92f, 1.08f, 0), new Vector3(298.92f, 198.92f, 0), new Vector3(1.08f, 198.92f, 0)
 };

 [Fact]
 public void GenerateSplitsTheOutlineAndPlacesTheInsetCorners()
 {
  TestLine tl = TestLine.Generate(new MapTemplate { MapName = Outline }, 0.4f, null);
  Run(1);

  NearAll(new[] { new Vector3(0, 0, 0), new Vector3(300, 0, 0), new Vector3(300, 100, 0) }, Points(tl, "MapLine"));
  NearAll(new[] { new Vector3(300, 100, 0), new Vector3(300, 200, 0), new Vector3(0, 200, 0), new Vector3(0, 0, 0) }, Points(tl, "ScoreLine"));
  NearAll(InsetCorners, Markers(tl).Select(t => t.position - tl.transform.position));
 }
 // Taps key, pressed for one frame.
 private static void Tap(string key)
 {
  Engine.Press(key);
  Run(1);
  Engine.Release(key);
 }

 [Fact]
 public void EditorModeRebuildsThePathFromTheOutlinePointsOnly()
 {
  TestLine tl = TestLine.Generate(new MapTemplate { MapName = Outline }, 0.4f, null);
  Run(1);
  Tap("u");
  WJUtils.FindGameObjectByName(tl.gameObject, "pos_02").transform.localPosition = new Vector3(300, 300, 0);
  WJUtils.FindGameObjectByName(tl.gameObject, "pos_03").transform.localPosition = new Vector3(0, 300, 0);
  Run(1);

  Vector3 up = new Vector3(0, 100, 0);
  NearAll(new[] { InsetCorners[0], InsetCorners[1], InsetCorners[2] + up, InsetCorners[3] + up }, Markers(tl).Select(t => t.position - tl.transform.position));
 }
}
