/*
 * Builds a closed map outline from a point string in a template, draws it as a solid and a dotted
 * LineRenderer, and animates a chain of UI line segments that run parallel to that outline.
 * Generate creates the prefab and stores the template, difficulty and win callback. Start then
 * parses the points, slides the map in from the right, works out the shifted corner points and the
 * turn angles, splits the outline by difficulty and draws both lines. In Update, holding "a" grows
 * the segments one by one, and releasing it rotates them in a chain of tweens; after the last one
 * the win callback runs two seconds later. The "u" key toggles live rebuilding from MapLine's
 * children, and "d" logs the current points in the template's format.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;
public class TestLine : MonoBehaviour
{
 /// <summary>
 /// IsZero uses this bound to decide when a determinant counts as zero, so LineXLine treats lines
 /// whose determinant is this small as parallel.
 /// </summary>
 public static class GlobalVariables { public const float _realTolerance = 0.00000000001f; }

	public  GameObject obj;
 /// <summary>
 /// Sum of every edge length of the closed outline, including the edge from the last point back to
 /// the first. It starts at zero and InitLine adds to it.
 /// </summary>
 private float mAllLength = 0;
 private CanvasScaler mCanvasScaler;

 /// <summary>
 /// Outline points in template order. With N points the closed outline has N edges.
 /// </summary>
 private List<GameObject> mLis_PosModel = new List<GameObject>();
 /// <summary>
 /// Points of the solid MapLine: the outline from point 0 up to the cut point chosen by mDiff.
 /// </summary>
 private List<GameObject> mLis_FullModel = new List<GameObject>();
 /// <summary>
 /// Points of the dotted ScoreLine: from the cut point to the end, with point 0 appended so the
 /// outline closes.
 /// </summary>
 private List<GameObject> mLis_DottedModel = new List<GameObject>();
 /// <summary>
 /// 绘制线条模板
 /// </summary>
 private LineRenderer mMapLine;

 /// <summary>
 /// 用于得分的虚线
 /// </summary>
 private LineRenderer mScoreLine;

 /// <summary>
 /// UI绘制线
 /// </summary>

 private RectTransform mLineDrawModel;

 /// <summary>
 /// 点模型
 /// </summary>
 private GameObject mMapPosModel;

 /// <summary>
 /// 四个点模型
 /// </summary>
 private RectTransform mPointModel;

 /// <summary>
 /// Its MapName holds points as "x,y,z" entries joined by '|'. When it is null, no outline points
 /// are created.
 /// </summary>
 private MapTemplate mMapTemplate;

 /// <summary>
 /// For each edge, its two endpoints shifted sideways by width. Rebuilt on every InitOperationPath
 /// call.
 /// </summary>
 private List<OperationPathData> OperationPathPos = new List<OperationPathData>();
 /// <summary>
 /// One entry per edge, holding its corner points, turn angle and UI objects. Those objects are
 /// destroyed whenever the path is rebuilt.
 /// </summary>
 private List<LineData> mLis_LineData = new List<LineData>();

 private ED_Void mWinCallback;

 /// <summary>
 /// 难度系数 取值范围0-1
 /// </summary>
 private float mDiff = 1.0f;

 /// <summary>
 /// True from the frame "a" goes down until it is released. While it is set, Update grows one
 /// segment per frame.
 /// </summary>
 private bool IsInputDown;
 /// <summary>
 /// Sideways offset, in world units, applied to every edge by InitOperationPath.
 /// </summary>
 public float width = 1.08f;

 /// <summary>
 /// Toggled by "u". While true, Update rebuilds the path every frame.
 /// </summary>
 private bool IsUpdate = false;
 /// <summary>
 /// Segment that PlayRotation tweens next: 0 after "a" is released, 1 after "v" is pressed.
 /// </summary>
 private int index = 1;

 /// <summary>
 /// Fields set here are in place before Unity runs Start on the new component, and Start builds the
 /// map from them.
 /// </summary>
 public static TestLine Generate(MapTemplate temp, float diff, ED_Void WinCallback)
 {
  GameObject gm = WJUtils.InstantiatePrefab("UI/MapModel", GameObject.Find("Canvas"));
  TestLine tl = gm.AddComponent<TestLine>();
  tl.mWinCallback = WinCallback;
  tl.mMapTemplate = temp;
  tl.mDiff = diff;
  return tl;
 }

 void Start()
 {
  // The order matters. InitUI finds the templates that later steps clone, and PlaceToSide needs
  // mCanvasScaler. InitOperationPath reads the point positions, and InitLine fills the lists that
  // ShowLine draws.
  this.InitUI();
  this.InitMapPosModel();

  PlaceToSide();
  this.InitOperationPath();
  this.InitLine();
  this.ShowLine();
 }

 /// <summary>
 /// 创建UI
 /// </summary>
 private void InitUI()
 {
  // Each lookup expects a child of this name in the prefab.
  mCanvasScaler = GameObject.Find("Canvas").GetComponent<CanvasScaler>();
  mMapLine = WJUtils.FindComponent<LineRenderer>(gameObject, "MapLine");
  mScoreLine = WJUtils.FindComponent<LineRenderer>(gameObject, "ScoreLine");
  mMapLine.receiveShadows = false;
  mLineDrawModel = WJUtils.FindComponent<RectTransform>(gameObject, "Draw");
  mPointModel = WJUtils.FindComponent<RectTransform>(gameObject, "Point");

  mMapPosModel = WJUtils.FindGameObjectByName(gameObject, "posmodel");
 }

 private void InitMapPosModel()
 {
  if (mMapTemplate == null)
  {
   return;
  }

  // Example: "1.5,2,0|3,2,0" yields two points, pos_00 at local (1.5,2,0) and pos_01 at (3,2,0).
  // Parsing uses the invariant culture, so '.' is always the decimal mark.
  string[] posAll = mMapTemplate.MapName.Split('|');
  for (int i = 0; i < posAll.Length; i++)
  {
   string[] posxy = posAll[i].Split(',');
   float x_f = float.Parse(posxy[0], CultureInfo.InvariantCulture);
   float y_f = float.Parse(posxy[1], CultureInfo.InvariantCulture);
   float z_f = float.Parse(posxy[2], CultureInfo.InvariantCulture);

   var pos = new Vector3(x_f, y_f, z_f);
   var posModel = GameObject.Instantiate(mMapPosModel);
   // Points become children of MapLine, which is the list InitEditor reads back in editor mode.
   posModel.transform.parent = mMapLine.transform;
   posModel.transform.localPosition = pos;
   posModel.transform.localScale = Vector3.one;
   posModel.name = "pos_0" + i.ToString();
   posModel.gameObject.SetActive(true);
   mLis_PosModel.Add(posModel);
  }
 }
 private void InitEditor()
 {
  // Rebuilds the outline from MapLine's children in hierarchy order, so moving or reordering them
  // in the editor changes the path.
  mLis_PosModel.Clear();
  for (int i = 0; i < mMapLine.transform.childCount; i++)
  {
   mLis_PosModel.Add(mMapLine.transform.GetChild(i).gameObject);
  }
 }
 /// <summary>
 /// 创建操作路径的节点信息
 /// </summary>
 private void InitOperationPath()
 {
  OperationPathPos.Clear();

  //清除旧的UI信息
  for (int i = 0, length = this.mLis_LineData.Count; i < length; i++)
  {
   // Old UI objects must go before rebuilding, or each editor-mode frame would add another copy.
   GameObject.Destroy(this.mLis_LineData[i].LineRotModel.gameObject);
   GameObject.Destroy(this.mLis_LineData[i].StartModel.gameObject);
   GameObject.Destroy(this.mLis_LineData[i].EndModel.gameObject);
  }
  mLis_LineData.Clear();

  //初始化线条的起始点
  for (int i = 0; i < mLis_PosModel.Count; i++)
  {
   OperationPathData pointData = new OperationPathData();
   // The last point wraps to index 0, which closes the outline.
   int nextIndex = i + 1 < mLis_PosModel.Count ? i + 1 : 0;
   // Both endpoints move by the same unit normal times width. Example: an edge from (0,0) to
   // (10,0) with width 1.08 becomes (0,1.08) to (10,1.08), the left side of the edge's direction.
   pointData.StartPos = mLis_PosModel[i].transform.position + GetVerticalDir(mLis_PosModel[i].transform.position, mLis_PosModel[nextIndex].transform.position) * width;
   pointData.EndPos = mLis_PosModel[nextIndex].transform.position + GetVerticalDir(mLis_PosModel[i].transform.position, mLis_PosModel[nextIndex].transform.position) * width;
   Debug.DrawLine(pointData.StartPos, pointData.EndPos);
   OperationPathPos.Add(pointData);
  }

  //计算每一个拐点的位置
  for (int i = 0; i < OperationPathPos.Count; i++)
  {
   // Indices wrap both ways, so segment 0 joins the last edge and the last edge joins segment 0.
   int lastIndex = i - 1 < 0 ? OperationPathPos.Count - 1 : i - 1;
   int nextIndex = i + 1 >= OperationPathPos.Count ? 0 : i + 1;
   Vector3 startV3 = OperationPathPos[i].StartPos;
   Vector3 EndV3 = OperationPathPos[i].EndPos;
   // The corner of segment i is where the previous shifted edge meets this one. Its end is where
   // this edge meets the next. For parallel edges LineXLine writes nothing, so the point keeps this
   // edge's own shifted end.
   LineXLine(OperationPathPos[lastIndex].StartPos, OperationPathPos[lastIndex].EndPos, OperationPathPos[i].StartPos, OperationPathPos[i].EndPos, ref startV3);
   LineXLine(OperationPathPos[i].StartPos, OperationPathPos[i].EndPos, OperationPathPos[nextIndex].StartPos, OperationPathPos[nextIndex].EndPos, ref EndV3);


   var rt = GameObject.Instantiate(mPointModel);
   // The world position is set before parenting, and the parent setter keeps world position, so
   // the marker stays on the corner.
   rt.transform.position = startV3;
   rt.transform.parent = transform;
   rt.transform.localScale = Vector3.one;
   rt.name = i.ToString();
   rt.gameObject.SetActive(true);
   LineData lineData = new LineData();
   lineData.StartPos = startV3;
   lineData.EndPos = EndV3;
   lineData.StartModel = rt;
   mLis_LineData.Add(lineData);
  }

  //目标X轴投影角度
  //计算转动角度
  for (int i = 0; i < mLis_LineData.Count; i++)
  {
   int lastIndex = i - 1 < 0 ? mLis_LineData.Count - 1 : i - 1;
   int nextIndex = i + 1 >= mLis_LineData.Count ? 0 : i + 1;
   // Length is the distance between this corner marker and the next segment's marker, measured in
   // anchoredPosition units rather than world units.
   mLis_LineData[i].SetLength(mLis_LineData[nextIndex].StartModel);
   float angle = 0;
   if (i == 0)
   {
    // For the first segment, v1 points along +x, so the angle is its direction measured from +x.
    // Later segments use the turn from the previous segment's direction.
    angle = GetAngle(mLis_LineData[i].StartPos + Vector3.left, mLis_LineData[i].StartPos, mLis_LineData[i].EndPos);
   }
   else
   {
    angle = GetAngle(mLis_LineData[lastIndex].StartPos, mLis_LineData[i].StartPos, mLis_LineData[i].EndPos);
   }
   mLis_LineData[i].SetRotAngle(angle);
  }
  // Each new segment is created under the previous segment's Line image. Rotating one segment
  // therefore carries every segment after it.
  Transform root_T = transform;
  //执行角度
  for (int i = 0; i < mLis_LineData.Count; i++)
  {
   RectTransform rt = GameObject.Instantiate(mLineDrawModel, root_T);
   if (i == 0)
   {
    // Only the first segment is placed in world space, at its corner, starting at 90 degrees. The
    // others start at their parent image's anchor with no local rotation.
    rt.transform.position = mLis_LineData[i].StartPos;
    rt.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 90));
   }
   else
   {
    rt.anchoredPosition3D = Vector3.zero;
    rt.transform.localRotation = Quaternion.Euler(Vector3.zero);
   }
   rt.transform.localScale = Vector3.one;
   rt.name = i.ToString();
   rt.gameObject.SetActive(false);

   RectTransform Img = WJUtils.FindComponent<RectTransform>(rt.gameObject, "Line");
   // Width starts at 0, and the object starts inactive, so nothing shows until Update grows it.
   Img.sizeDelta = new Vector2(0, Img.sizeDelta.y);
   root_T = Img.transform;
   mLis_LineData[i].ImgLine = Img;
   mLis_LineData[i].LineRotModel = rt;
  }
 }

 private void InitLine()
 {
  // Splits the outline at fraction mDiff of its perimeter. Example: a square with side 10 and
  // mDiff 0.3 gives 12. Point 0 goes to full and 2 remains. Point 1 goes to full and a cut point
  // is made 2 units along edge 1→2. Dotted ends up as cut, p2, p3, p0.
  float curMapLength = 0;
  for (int i = 0; i < mLis_PosModel.Count; i++)
  {
   int nextIndex = i + 1 >= mLis_PosModel.Count ? 0 : i + 1;
   mAllLength += Vector3.Distance(mLis_PosModel[i].transform.position, mLis_PosModel[nextIndex].transform.position);
  }
  curMapLength = mAllLength * mDiff;
  for (int i = 0; i < mLis_PosModel.Count; i++)
  {
   int nextIndex = i + 1 >= mLis_PosModel.Count ? 0 : i + 1;
   if (curMapLength > 0)
   {
    mLis_FullModel.Add(mLis_PosModel[i]);
    var dis = Vector3.Distance(mLis_PosModel[i].transform.position, mLis_PosModel[nextIndex].transform.position);
    // With a strict comparison, a remainder exactly equal to the edge length puts the cut point on
    // the next outline point.
    if (curMapLength > dis)
    {
     curMapLength -= dis;
    }
    else
    {
     Vector3 dir_Next = mLis_PosModel[nextIndex].transform.position - mLis_PosModel[i].transform.position;
     var virtualPos = mLis_PosModel[i].transform.position + dir_Next.normalized * curMapLength;

     var posModel = GameObject.Instantiate(mMapPosModel);
     // Not under MapLine, whose children are the outline points that editor mode rebuilds from.
     posModel.transform.parent = transform;
     posModel.transform.position = virtualPos;
     posModel.transform.localScale = Vector3.one;
     posModel.name = "Dotted_0" + i.ToString();
     posModel.gameObject.SetActive(true);
     curMapLength = 0;
     mLis_DottedModel.Add(posModel);
     if (i == mLis_PosModel.Count - 1)
     {
      // When the cut falls on the last edge, point 0 is appended so the dotted line still closes.
      mLis_DottedModel.Add(mLis_PosModel[nextIndex]);
     }
     mLis_FullModel.Add(posModel);
    }
   }
   else
   {
    mLis_DottedModel.Add(mLis_PosModel[i]);
    if (i == mLis_PosModel.Count - 1)
    {
     mLis_DottedModel.Add(mLis_PosModel[nextIndex]);
    }
   }
  }
 }

 private void ShowLine()
 {
  // World positions are copied on every call. Update calls this each frame, so the lines follow
  // moved points and the sliding map.
  mMapLine.positionCount = mLis_FullModel.Count;
  for (int i = 0; i < mLis_FullModel.Count; i++)
  {
   mMapLine.SetPosition(i, mLis_FullModel[i].transform.position);
  }

  mScoreLine.positionCount = mLis_DottedModel.Count;
  for (int i = 0; i < mLis_DottedModel.Count; i++)
  {
   mScoreLine.SetPosition(i, mLis_DottedModel[i].transform.position);
  }
 }

 void Update()
 {
  if (IsUpdate)
  {
   // Editor mode ("u") rebuilds the path every frame from MapLine's current children, so points
   // can be dragged live.
   InitEditor();
   InitOperationPath();
  }
  ShowLine();
  if (Input.GetKeyDown("u"))
  {
   IsUpdate = !IsUpdate;

  }

  if (Input.GetKeyDown("d"))
  {
   string str = string.Empty;
   for (int i = 0; i < mLis_PosModel.Count; i++)
   {
    if (i < mLis_PosModel.Count - 1)
    {
     str += mLis_PosModel[i].transform.localPosition.x.ToString(CultureInfo.InvariantCulture) + "," + mLis_PosModel[i].transform.localPosition.y.ToString(CultureInfo.InvariantCulture) + "," + mLis_PosModel[i].transform.localPosition.z.ToString(CultureInfo.InvariantCulture) + "|";
    }
    else
    {
     str += mLis_PosModel[i].transform.localPosition.x.ToString(CultureInfo.InvariantCulture) + "," + mLis_PosModel[i].transform.localPosition.y.ToString(CultureInfo.InvariantCulture) + "," + mLis_PosModel[i].transform.localPosition.z.ToString(CultureInfo.InvariantCulture);
    }
   }
   Debug.Log(str);
  }

  if (Input.GetKeyDown("a"))
  {
   IsInputDown = true;
  }

  if (IsInputDown)
  {
   // Only the first segment not yet at full length grows in a frame, because of the break. Growth
   // is 150 units per second, about 2.5 per frame at 60 fps.
   for (int i = 0; i < mLis_LineData.Count; i++)
   {
    mLis_LineData[i].LineRotModel.gameObject.SetActive(true);
    if (mLis_LineData[i].Length > mLis_LineData[i].ImgLine.sizeDelta.x || i == (mLis_LineData.Count - 1))
    {
     mLis_LineData[i].ImgLine.sizeDelta += new Vector2(Time.deltaTime * 150, 0);
     // Segments other than the last are clamped to their Length. The last segment keeps growing
     // while "a" is held.
     if (mLis_LineData[i].ImgLine.sizeDelta.x >= mLis_LineData[i].Length && i != (mLis_LineData.Count - 1))
     {
      mLis_LineData[i].ImgLine.sizeDelta = new Vector2(mLis_LineData[i].Length, mLis_LineData[i].ImgLine.sizeDelta.y);
     }
     break;
    }
   }
  }
  if (Input.GetKeyUp("a") && IsInputDown)
  {
   IsInputDown = false;
   // Releasing "a" rotates from segment 0. Pressing "v" starts from segment 1 instead.
   index = 0;
   StartCoroutine(PlayRotation());
  }
  if (Input.GetKeyDown("v"))
  {
   index = 1;
   StartCoroutine(PlayRotation());
  }
 }

 IEnumerator PlayRotation()
 {
  // Example with angles [30,-20,15,40,-10] from index 0. Segment 0 tweens, then 1. Segments 2 and
  // 3 start together with 1, and index moves past them. When 1 finishes, 4 runs, then index 5 ends
  // the chain.
  if (index < mLis_LineData.Count)
  {
   EndGamePlayTween(mLis_LineData[index].LineRotModel, mLis_LineData[index].RotAngle, () =>
   {
    // Only the tween started from index carries this callback, so the chain continues after the
    // segments started alongside it.
    index = index + 1;
    StartCoroutine(PlayRotation());
   });

   for (int i = index + 1; i < mLis_LineData.Count; i++)
   {
    if (mLis_LineData[i].NeedPlayNow == true)
    {
     index = index + 1;
     EndGamePlayTween(mLis_LineData[i].LineRotModel, mLis_LineData[i].RotAngle);
    }
    else
    {
     break;
    }
   }
  }
  else
  {
   // Runs once index reaches the segment count. The win callback is delayed by two seconds.
   Invoke("NextMap", 2f);
   yield return null;
  }

 }
 /// <summary>
 /// 下一个地图
 /// </summary>
 private void NextMap()
 {
  if (mWinCallback != null)
  {
   mWinCallback();
  }
 }
 /// <summary>
 /// Tweens linearly from the model's current local z Euler angle (0 to 360) to rotAngle at 160
 /// degrees per second. Example: 80 degrees takes 0.5 s, and an angle of 0 has zero duration.
 /// </summary>
 private void EndGamePlayTween(RectTransform model, float rotAngle, ED_Void callback = null)
 {
  DOTween.To(() => model.localEulerAngles.z, (a) =>
  {
   model.localRotation = Quaternion.Euler(new Vector3(0, 0, a));

  }, rotAngle, Mathf.Abs(rotAngle / 160.0f)).SetEase(Ease.Linear).OnComplete(() =>
   {
    if (callback != null)
    {
     callback();
    }
   });
 }
 #region 屏幕两边移动的动画
 /// <summary>
 /// Move方式退出
 /// </summary>
 public void MoveOut(float duration = 0.3f, Ease ease = Ease.InOutSine, ED_Void callback = null, float delay = 0f)
 {
  // Killing running tweens first keeps MoveIn and MoveOut from fighting. The map slides one
  // reference width to the left, then the callback runs and the object is destroyed.
  gameObject.transform.DOKill();
  gameObject.transform.DOLocalMove(new Vector2(-mCanvasScaler.referenceResolution.x, 0), duration).SetEase(ease).OnComplete(() =>
  {
   if (callback != null)
   {
    callback();
   }
   GameObject.Destroy(gameObject);
  }).SetDelay(delay);
 }

 /// <summary>
 /// Move方式进入
 /// </summary>
 public void MoveIn(float duration = 0.3f, Ease ease = Ease.InOutSine, ED_Void callback = null, float delay = 0f)
 {
  // Slides back to the canvas origin. The callback runs after the move.
  gameObject.transform.DOKill();
  gameObject.transform.DOLocalMove(new Vector2(0, 0), duration).SetEase(ease).OnComplete(() =>
  {
   if (callback != null)
   {
    callback();
   }
  }).SetDelay(delay);
 }
 public void PlaceToSide()
 {
  // Starts one reference width to the right, then slides in over the default 0.3 s.
  gameObject.transform.localPosition = new Vector2(mCanvasScaler.referenceResolution.x, 0);
  MoveIn();
 }
 #endregion

 /// <summary>
 ///  求顶点b在abc两向量上的带方向角度
 /// </summary>
 /// <param name="a"></param>
 /// <param name="b"></param>
 /// <param name="c"></param>
 /// <returns></returns>
 public Vector3 SignedAngleBetween(Vector3 a, Vector3 b, Vector3 c)
 {
  // angle in [0,180]
  Vector3 v1 = b - a;
  Vector3 v2 = c - b;
  Vector3 cross = Vector3.Cross(v1, v2);
  // sign is the cross product's z. It is positive for a counterclockwise turn: for v1 (1,0) and v2
  // (0,1) it is 1, so the angle stays positive.
  float sign = Vector3.Dot(Vector3.forward, cross);


  float angle = Vector3.Angle(v1, v2);

  Debug.Log("angle=" + angle);
  if (sign < 0)
  {
   angle = -angle;
  }

  return new Vector3(0, 0, angle);
 }
 /// <summary>
 /// Example for the first segment: v1 = (1,0) and a segment going straight up has v2 = (0,h). The
 /// perpendicular is (0,-1), so sign is -h and the result stays +90, which matches a
 /// counterclockwise z rotation.
 /// </summary>
 public float GetAngle(Vector3 a, Vector3 b, Vector3 c)
 {
  Vector3 v1 = b - a;
  Vector3 v2 = c - b;
  Debug.DrawLine(b, b + v1.normalized * 5, Color.green);
  Debug.DrawLine(b, b + v2.normalized * 5, Color.red);
  // The sign comes from which side of v1's perpendicular v2 falls on. Turning toward that
  // perpendicular gives a negative angle.
  Vector3 v1Vertical = GetVerticalDir(b, a);
  float sign = Vector3.Dot(v1Vertical, v2);
  float angle = Vector3.Angle(v1, v2);
  if (sign > 0)
  {
   angle = -angle;
  }
  return angle;
 }

 public static Vector3 GetVerticalDir(Vector3 p0, Vector3 p1)
 {
  // The unit vector of p0 - p1 is rotated -90 degrees about z. Example: p0 = (0,0) and p1 = (2,0)
  // give (0,1).
  Vector3 vector = p0 - p1;
  Vector3 dir = Quaternion.Euler(0, 0, -90) * vector.normalized;
  return dir;
 }

 private class OperationPathData
 {
  public Vector3 StartPos;
  public Vector3 EndPos;
  public Vector3 GetQuantities()
  {
   // Vector from end to start, the reverse of the segment's direction.
   return StartPos - EndPos;
  }
 }
 private class LineData
 {
  public RectTransform StartModel;
  public RectTransform EndModel;
  public bool NeedPlayNow;

  public float RotAngle;
  public Vector3 StartPos;
  public Vector3 EndPos;

  public RectTransform LineRotModel;
  public RectTransform ImgLine;

  /// <summary>
  /// Length is in UI anchored units and is the target width that Update grows ImgLine to.
  /// </summary>
  public float Length;

  public void SetRotAngle(float rotangle)
  {
   RotAngle = rotangle;
   // Non-negative angles may start together with the preceding segment's tween in PlayRotation.
   // Negative ones wait for it to finish.
   NeedPlayNow = RotAngle >= 0 ? true : false;
  }
  public void SetLength(RectTransform endmodel)
  {
   // The end marker is the next segment's start marker.
   EndModel = endmodel;
   Length = Vector3.Distance(StartModel.anchoredPosition, EndModel.anchoredPosition);
  }

 }

 public enum LineIntersectType { None = -1, OnBothExtend = 0, OnFirstLine = 1, OnSecondLine = 2, OnBothLine = 3 }

 /// <summary>
 /// 两条直线相交判断
 /// (1) < p0 p1 > x < p2 p3 >
 /// (2) < p1 p0 > x < p2 p3 >
 /// (3) < p0 p1 > x < p3 p2 >
 /// (4) < p1 p0 > x < p3 p2 >
 /// if ret = true, xpt = instersect point of (1)-(2)-(3)-(4)
 /// if ret = false, xpt is not generated.
 /// </summary>
 /// <param name="p0"></param>
 /// <param name="p1"></param>
 /// <param name="p2"></param>
 /// <param name="p3"></param>
 /// <param name="xpt"></param>
 /// <returns></returns>
 public static LineIntersectType LineXLine(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, ref Vector3 xpt)
 {
  // Each line is written as A·x + B·y = C, and Cramer's rule solves the pair. Only x and y are
  // used, and z is copied from p0.
  float A1 = p1.y - p0.y;
  float B1 = p0.x - p1.x;
  float C1 = A1 * p0.x + B1 * p0.y;
  float A2 = p3.y - p2.y;
  float B2 = p2.x - p3.x;
  float C2 = A2 * p2.x + B2 * p2.y;

  float deno = A1 * B2 - A2 * B1;

  // Parallel or coincident lines: xpt is left unchanged, so callers keep whatever value they
  // passed in.
  if (IsZero(deno))
  {
   return LineIntersectType.None;
  }

  int ext1 = 1;
  int ext2 = 1;

  // intersect point
  xpt.x = (B2 * C1 - B1 * C2) / deno;
  xpt.y = (A1 * C2 - A2 * C1) / deno;
  xpt.z = p0.z;

  // Bounding-box tests on each segment. The first segment adds 1 and the second adds 2. Example:
  // (0,0)-(2,0) crossed with (1,-1)-(1,1) gives deno 4, point (1,0), inside both, so the result is
  // OnBothLine.
  Vector2 Min = Vector2.Min(p0, p1);
  Vector2 Max = Vector2.Max(p0, p1);

  ext1 = (Min.x <= xpt.x && xpt.x <= Max.x && Min.y <= xpt.y && xpt.y <= Max.y) ? 1 : 0;

  Min = Vector2.Min(p2, p3);
  Max = Vector2.Max(p2, p3);

  ext2 = (Min.x <= xpt.x && xpt.x <= Max.x && Min.y <= xpt.y && xpt.y <= Max.y) ? 1 : 0;

  int res = ext1 + 2 * ext2;
  if (res == 0)
  {
   return LineIntersectType.OnBothExtend;
  }
  if (res == 1)
  {
   return LineIntersectType.OnFirstLine;
  }
  if (res == 2)
  {
   return LineIntersectType.OnSecondLine;
  }
  return LineIntersectType.OnBothLine;

 }
 /// <summary>
 /// True when r lies within ±tolerance, bounds included.
 /// </summary>
 public static bool IsZero(float r, float tolerance)
 {
  return (r <= tolerance && r >= -tolerance) ? true : false;
 }

 /// <summary>
 /// Same test, with GlobalVariables._realTolerance as the bound.
 /// </summary>
 public static bool IsZero(float r)
 {
  return (r <= GlobalVariables._realTolerance && r >= -GlobalVariables._realTolerance) ? true : false;
 }
}
