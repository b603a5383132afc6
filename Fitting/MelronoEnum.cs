public enum EnumEquipType
{
  头,
  上装,
  下装,
  鞋,
  身体,
}

public enum EnumBGType
{
  立体背景,
  普通背景,
}

public enum EnumPlatform
{
  IOS,
  ANDROID,
  EDITOR,
}

public enum EnumUIType
{
  /// <summary>
  /// MIN and MAX are bounds and not screens; real screens lie strictly between them.
  /// </summary>
  MIN,
  LOADUI,     //加载界面
  MAINUI,     //底部界面
  SETROLEPROPERTYUI,   //角色属性界面
  SETFIGUREUI,    //角色人体界面
  SCENEUI,          //场景界面
  SHOWPRICEUI,    //服装钱包界面
  WALKSCENEUI,    //场景导览界面
  PHOTOUI,        //分享界面
  OCCUI,        //遮挡界面
  MAX,
}

public enum EnumModuleType
{
  MIN,
  HEADMODULE,
  MAX,
}
