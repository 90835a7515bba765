// Stands in for UnityEngine.EventSystems: UIBehaviour, EventSystem (current, selection) and the input modules.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		public virtual bool IsActive() => isActiveAndEnabled;
	}

	public class EventSystem : UIBehaviour
	{
		static readonly List<EventSystem> systems = new List<EventSystem>();
		[NoClone] GameObject selected;

		public static EventSystem current
		{
			get => systems.Count > 0 ? systems[0] : null;
			set { if (value == null) return; systems.Remove(value); systems.Insert(0, value); }
		}

		public GameObject currentSelectedGameObject => selected;

		/// <summary>
		/// Only stores the object; Unity also sends deselect and select events to the old and new
		/// selection.
		/// </summary>
		public void SetSelectedGameObject(GameObject selected) => this.selected = selected;

		void OnEnable() { if (!systems.Contains(this)) systems.Add(this); }
		void OnDisable() => systems.Remove(this);
	}

	public abstract class BaseInputModule : UIBehaviour
	{
	}

	public class StandaloneInputModule : BaseInputModule
	{
	}
}
