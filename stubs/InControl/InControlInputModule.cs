// Stands in for InControl's InControlInputModule: while enabled, its actions submit to and move the EventSystem's selection.
using UnityEngine;
using UnityEngine.EventSystems;

namespace InControl
{
	public class InControlInputModule : BaseInputModule
	{
		public PlayerAction SubmitAction;
		/// <summary>
		/// Never read here; InControl's module sends cancel events.
		/// </summary>
		public PlayerAction CancelAction;
		public PlayerTwoAxisAction MoveAction;

		Vector2 lastMove;

		void Update()
		{
			EventSystem eventSystem = EventSystem.current;
			GameObject selected = eventSystem != null ? eventSystem.currentSelectedGameObject : null;
			Vector2 move = MoveAction != null ? MoveAction.Vector : Vector2.zero;
			// A held direction moves once here; InControl's module repeats the move.
			bool moveStarted = move != Vector2.zero && move != lastMove;
			lastMove = move;
			if (selected == null)
			{
				return;
			}
			if (moveStarted)
			{
				AxisEventData axisData = new AxisEventData(eventSystem);
				axisData.moveVector = move;
				axisData.moveDir = Mathf.Abs(move.x) > Mathf.Abs(move.y) ? (move.x > 0 ? MoveDirection.Right : MoveDirection.Left) : (move.y > 0 ? MoveDirection.Up : MoveDirection.Down);
				ExecuteEvents.Execute(selected, axisData, ExecuteEvents.moveHandler);
			}
			if (SubmitAction != null && SubmitAction.WasPressed)
			{
				ExecuteEvents.Execute(selected, new BaseEventData(eventSystem), ExecuteEvents.submitHandler);
			}
		}
	}
}
