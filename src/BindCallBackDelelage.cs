/// <summary>
/// A handler bound to one property of one object with BindPropManager; it gets the object's data.
/// </summary>
public delegate void BindCallBackDelelage(ZenvaLor.Interface.IGameSceneObj sceneObj);
