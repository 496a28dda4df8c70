/// <summary>
/// 地图模板
/// </summary>
public class MapTemplate
{
 /// <summary>
 /// The outline as "x,y,z|x,y,z|…", local to MapLine.
 /// </summary>
 public string MapName;
}
