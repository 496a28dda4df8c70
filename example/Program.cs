/*
 * Drives a TestLine map from the command line. It builds the Canvas, then generates the map from
 * the outline in the first argument and the difficulty in the second. Each further argument is
 * played as a step: a number runs that many seconds of 1/60 s frames, rounded, and prints the
 * Canvas tree; "+key" and "-key" press or release a key; any other word taps that key for one
 * frame. Winning logs "win" and moves the map out.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: does the engine's part for TestLine. Usage: MAP DIFF STEP...
/// </summary>
public static class Program
{
 public static void Main(string[] args)
 {
  GameObject canvas = new GameObject("Canvas");
  canvas.AddComponent<CanvasScaler>().referenceResolution = new Vector2(1920, 1080);
  // Declared first so the win callback can use the instance that Generate returns.
  TestLine map = null;
  map = TestLine.Generate(new MapTemplate { MapName = args[0] }, float.Parse(args[1], CultureInfo.InvariantCulture), () =>
  {
   Debug.Log("win");
   map.MoveOut(callback: () => Debug.Log("moved out"));
  });
  foreach (string step in args.Skip(2))
  {
   if (float.TryParse(step, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
   {
    for (int i = 0; i < Math.Round(seconds * 60); i++)
    {
     Engine.Step(1 / 60f);
    }
    Print(canvas.transform, "");
   }
   else if (step[0] == '+')
   {
    Engine.Press(step.Substring(1));
   }
   else if (step[0] == '-')
   {
    Engine.Release(step.Substring(1));
   }
   else
   {
    Engine.Press(step);
    Engine.Step(1 / 60f);
    Engine.Release(step);
   }
  }
 }

 /// <summary>
 /// One line an object: name, active, world position, local z angle, sizeDelta, line positions.
 /// </summary>
 private static void Print(Transform t, string indent)
 {
  string line = indent + t.name + (t.gameObject.activeSelf ? " active " : " inactive ") + t.position + " z " + t.localEulerAngles.z.ToString("F2");
  if (t is RectTransform rt)
  {
   line += " size " + rt.sizeDelta;
  }
  LineRenderer lr = t.GetComponent<LineRenderer>();
  for (int i = 0; lr != null && i < lr.positionCount; i++)
  {
   line += (i == 0 ? " line " : " ") + lr.GetPosition(i);
  }
  Console.WriteLine(line);
  for (int i = 0; i < t.childCount; i++)
  {
   Print(t.GetChild(i), indent + "  ");
  }
 }
}
