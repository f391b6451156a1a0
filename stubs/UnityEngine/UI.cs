// Stand-in for the Unity engine (UnityEngine): UnityEngine.UI, UnityEngine.Events and UnityEngine.EventSystems pieces the game uses.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public abstract class UnityEventBase
	{
		internal abstract UnityEventBase Copy();
	}

	public class UnityEvent : UnityEventBase
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
		internal override UnityEventBase Copy()
		{
			var copy = (UnityEvent)System.Activator.CreateInstance(GetType(), true);
			copy.listeners.AddRange(listeners);
			return copy;
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : MonoBehaviour
	{
		public string text = "";
	}

	public class Button : MonoBehaviour
	{
		public class ButtonClickedEvent : Events.UnityEvent { }
		/// <summary>
		/// This stub's Button never raises onClick itself; Unity's invokes it on click.
		/// </summary>
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

}

namespace UnityEngine
{
	public class Canvas : Behaviour { }
}

namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour { }
}
