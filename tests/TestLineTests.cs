/*
 * Checks TestLine through the stub engine. Each test generates a map, mostly from one rectangle,
 * steps 1/60 s frames, and taps or holds keys. It then reads the LineRenderer points, corner
 * markers and segment chain back out of the hierarchy by name and shape, relative to the map so
 * that its slide-in does not matter. The scene, input and time are static, so tests run one at a
 * time.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from an empty scene with a Canvas as the start makes it, and steps frames.
public class TestLineTests
{
 /// <summary>
 /// A 300 by 200 rectangle starting at the origin; the split points expected below are fractions of
 /// its perimeter of 1000.
 /// </summary>
 private const string Outline = "0,0,0|300,0,0|300,200,0|0,200,0";

 public TestLineTests()
 {
  Engine.Clear();
  new GameObject("Canvas").AddComponent<CanvasScaler>().referenceResolution = new Vector2(1920, 1080);
 }

 private static TestLine Generate(float diff, ED_Void winCallback = null)
 {
  return TestLine.Generate(new MapTemplate { MapName = Outline }, diff, winCallback);
 }

 // Runs that many frames of 1/60 s.
 private static void Run(int frames)
 {
  for (int i = 0; i < frames; i++)
  {
   Engine.Step(1 / 60f);
  }
 }

 // Taps key, pressed for one frame.
 private static void Tap(string key)
 {
  Engine.Press(key);
  Run(1);
  Engine.Release(key);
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

 private static IEnumerable<Transform> Children(Transform t)
 {
  return Enumerable.Range(0, t.childCount).Select(i => t.GetChild(i));
 }

 // The corner markers: the map's childless children named by their index.
 private static List<Transform> Markers(TestLine tl)
 {
  return Children(tl.transform).Where(t => t.childCount == 0 && int.TryParse(t.name, out _)).ToList();
 }

 // The draw models in chain order: "0" under the map, each next one under the previous Line.
 private static List<RectTransform> Segments(TestLine tl)
 {
  List<RectTransform> segments = new List<RectTransform>();
  // The marker named "0" has no children, so childCount tells the first segment apart from it.
  Transform t = Children(tl.transform).First(c => c.name == "0" && c.childCount > 0);
  // Each segment's first child is its Line, and that Line's first child, if it has one, is the
  // next segment.
  for (; t != null; t = t.GetChild(0).childCount > 0 ? t.GetChild(0).GetChild(0) : null)
  {
   segments.Add((RectTransform)t);
  }
  return segments;
 }

 private static float[] Sizes(TestLine tl)
 {
  return Segments(tl).Select(s => ((RectTransform)s.GetChild(0)).sizeDelta.x).ToArray();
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
  TestLine tl = Generate(0.4f);
  Run(1);

  // 0.4 × 1000 = 400 puts the split 300 along the bottom and 100 up the right side, at (300, 100).
  // MapLine ends there and ScoreLine runs on back to the start.
  NearAll(new[] { new Vector3(0, 0, 0), new Vector3(300, 0, 0), new Vector3(300, 100, 0) }, Points(tl, "MapLine"));
  NearAll(new[] { new Vector3(300, 100, 0), new Vector3(300, 200, 0), new Vector3(0, 200, 0), new Vector3(0, 0, 0) }, Points(tl, "ScoreLine"));
  NearAll(InsetCorners, Markers(tl).Select(t => t.position - tl.transform.position));
 }

 [Fact]
 public void CollinearPointsGiveAStraightCornerOnTheInsetEdge()
 {
  TestLine tl = TestLine.Generate(new MapTemplate { MapName = "0,0,0|150,0,0|300,0,0|300,200,0|0,200,0" }, 0.4f, null);
  Run(1);
  Near(new Vector3(150, 1.08f, 0), Markers(tl)[1].position - tl.transform.position);
  Tap("v");
  Run(60);
  // After v, the second segment's local z stays 0 while the other four are 90.
  Assert.Equal(new[] { 90f, 0, 90, 90, 90 }, Segments(tl).Select(s => (float)Math.Round(s.localEulerAngles.z, 2)));
 }

 [Fact]
 public void EditorModeRebuildsThePathFromTheOutlinePointsOnly()
 {
  TestLine tl = Generate(0.4f);
  Run(1);
  Tap("u");
  // In editor mode, raising the two top outline points by 100 moves only the two top inset corners
  // up by 100 on the next frame.
  WJUtils.FindGameObjectByName(tl.gameObject, "pos_02").transform.localPosition = new Vector3(300, 300, 0);
  WJUtils.FindGameObjectByName(tl.gameObject, "pos_03").transform.localPosition = new Vector3(0, 300, 0);
  Run(1);

  Vector3 up = new Vector3(0, 100, 0);
  NearAll(new[] { InsetCorners[0], InsetCorners[1], InsetCorners[2] + up, InsetCorners[3] + up }, Markers(tl).Select(t => t.position - tl.transform.position));
 }

 [Fact]
 public void HoldingAGrowsOnlyTheFirstUnfinishedSegment()
 {
  TestLine tl = Generate(0.4f);
  Run(1);
  Engine.Press("a");
  Run(60);
  // After 60 frames of holding, segment 0 is 150 wide, so it grows 150 per second while the others
  // stay 0.
  Assert.Equal(new[] { 150f, 0, 0, 0 }, Sizes(tl).Select(x => (float)Math.Round(x, 2)));
  Run(120);
  // By 180 frames it would have reached 450, but it stops at 300 − 2 × 1.08 = 297.84, the inset
  // edge, and growth moves on to segment 1.
  Assert.Equal(297.84f, Sizes(tl)[0], 2);
  Assert.True(Sizes(tl)[1] > 0 && Sizes(tl)[2] == 0);
  Run(600);
  // The last segment has no cap: after 780 frames it has passed its inset edge, 200 − 2 × 1.08 =
  // 197.84, by more than 500.
  Assert.True(Sizes(tl)[3] > 197.84f + 500);
 }

 [Fact]
 public void ReleasingAFoldsTheChainIntoTheOutlineAndWinsTwoSecondsLater()
 {
  int wins = 0;
  TestLine tl = Generate(0.4f, () => wins++);
  Run(1);
  Engine.Press("a");
  Run(480);
  Engine.Release("a");
  Run(60);
  Assert.Equal(new[] { 0f, 90, 90, 90 }, Segments(tl).Select(s => (float)Math.Round(s.localEulerAngles.z, 2)));
  NearAll(InsetCorners.Skip(1).ToArray(), Segments(tl).Skip(1).Select(s => s.position - tl.transform.position));
  // The win comes between 115 frames (1.92 s) and 125 frames (2.08 s) after the release, and it
  // comes only once.
  Run(55);
  Assert.Equal(0, wins);
  Run(10);
  Assert.Equal(1, wins);
  Run(300);
  Assert.Equal(1, wins);
 }

 [Fact]
 public void VTurnsTheSegmentsFromSegmentOne()
 {
  TestLine tl = Generate(0.4f);
  Run(1);
  Tap("v");
  Run(60);
  Assert.Equal(new[] { 90f, 90, 90, 90 }, Segments(tl).Select(s => (float)Math.Round(s.localEulerAngles.z, 2)));
 }

 [Fact]
 public void DumpLogsTheOutlineAsMapNameTakesIt()
 {
  const string outline = "0,0,0|300.5,0,0|300.5,200.25,0|0,200,0";
  CultureInfo culture = CultureInfo.CurrentCulture;
  // German culture writes decimals with a comma, so this checks that the dump keeps the dots of
  // the MapName form.
  CultureInfo.CurrentCulture = new CultureInfo("de-DE");
  TestLine.Generate(new MapTemplate { MapName = outline }, 0.4f, null);
  Run(1);
  Tap("u");
  TextWriter console = Console.Out;
  // The stub's Debug.Log writes to Console, so swapping Console.Out captures only what the d tap
  // logs.
  StringWriter log = new StringWriter();
  Console.SetOut(log);
  Tap("d");
  Console.SetOut(console);
  CultureInfo.CurrentCulture = culture;
  Assert.Equal(outline, log.ToString().Trim());
 }

 [Fact]
 public void TheMapSlidesInFromTheRightAndMovesOut()
 {
  TestLine tl = Generate(0.4f);
  Run(1);
  // The map starts at x = 1920, the reference width set in the constructor, and reaches 0 within
  // 30 frames.
  Assert.Equal(1920, tl.transform.localPosition.x);
  Run(30);
  Assert.Equal(0, tl.transform.localPosition.x, 3);
  bool movedOut = false;
  tl.MoveOut(callback: () => movedOut = true);
  Run(30);
  Assert.True(movedOut);
  Assert.Equal(0, GameObject.Find("Canvas").transform.childCount);
 }

 /// <summary>
 /// The first line runs from (0, 0, 5) to (2, 0, 5), and each second line is vertical at x2, so the
 /// crossing is always (x2, 0, 5), taking its z from the first line. At x2 = 1 the crossing is
 /// inside the first segment and at x2 = 3 beyond it; it is inside the second segment only when y2
 /// is -1.
 /// </summary>
 [Theory]
 [InlineData(1, -1, 1, 1, TestLine.LineIntersectType.OnBothLine)]
 [InlineData(1, 1, 1, 2, TestLine.LineIntersectType.OnFirstLine)]
 [InlineData(3, -1, 3, 1, TestLine.LineIntersectType.OnSecondLine)]
 [InlineData(3, 1, 3, 2, TestLine.LineIntersectType.OnBothExtend)]
 public void LineXLineTellsWhereTheLinesCross(float x2, float y2, float x3, float y3, TestLine.LineIntersectType type)
 {
  Vector3 point = new Vector3();
  Assert.Equal(type, TestLine.LineXLine(new Vector3(0, 0, 5), new Vector3(2, 0, 5), new Vector3(x2, y2, 0), new Vector3(x3, y3, 0), ref point));
  Near(new Vector3(x2, 0, 5), point);
 }

 [Fact]
 public void LineXLineLeavesThePointForParallelLines()
 {
  // The point starts at one, so the check can see that a parallel pair leaves it untouched.
  Vector3 point = Vector3.one;
  Assert.Equal(TestLine.LineIntersectType.None, TestLine.LineXLine(Vector3.zero, Vector3.right, new Vector3(0, 1, 0), new Vector3(1, 1, 0), ref point));
  Near(Vector3.one, point);
 }

 [Fact]
 public void GetAngleIsPositiveForALeftTurnAndNegativeForARightTurn()
 {
  TestLine tl = Generate(0.4f);
  // From (0, 0) through (1, 0), going on to (1, 1) is a left turn of 90 and going to (1, -1) a
  // right turn of -90; no frame has to run first.
  Assert.Equal(90, tl.GetAngle(Vector3.zero, Vector3.right, new Vector3(1, 1, 0)), 3);
  Assert.Equal(-90, tl.GetAngle(Vector3.zero, Vector3.right, new Vector3(1, -1, 0)), 3);
 }

 [Fact]
 public void ASplitOnTheClosingEdgeEndsTheDottedLineAtTheFirstPoint()
 {
  TestLine tl = Generate(0.9f);
  Run(1);
  // 0.9 × 1000 = 900 passes three edges (300 + 200 + 300) and goes 100 down the closing edge, so
  // the split falls at (0, 100).
  NearAll(new[] { new Vector3(0, 100, 0), Vector3.zero }, Points(tl, "ScoreLine"));
  Near(new Vector3(0, 100, 0), Points(tl, "MapLine")[4]);
 }

 [Fact]
 public void ANullTemplateGivesAnEmptyMap()
 {
  // A null template still gives a map, and both of its lines stay empty after a tap of a and a
  // second of frames.
  TestLine tl = TestLine.Generate(null, 0.4f, null);
  Tap("a");
  Run(60);
  Assert.Empty(Points(tl, "MapLine"));
  Assert.Empty(Points(tl, "ScoreLine"));
 }
}
