// Stand-in for the Unity engine's inspector attributes the scripts carry (they do nothing here).
using System;

namespace UnityEngine
{
	public class SerializeField : Attribute { }

	public class HideInInspector : Attribute { }

	public class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header) { }
	}
}

namespace UnityEngine.Serialization
{
	internal class Placeholder
	{
	}
}
