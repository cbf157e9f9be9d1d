// Part of the plain stand-in of the Unity engine: Unity's UI module, which the scripts name but do not call.
namespace UnityEngine.UI;

public class Text : Behaviour { }
